/*
 * A hovering robot-and-magnet set whose idle movement follows mainParent until the cable is cut;
 * then it detaches, keeps the magnet under mainParent, hovers the robot around its starting
 * position and plays the cut animations and sound.
 */
using UnityEngine;

public class ElectricCableSet : HoveringObj
{
    [Header("Parent")]
    [SerializeField] private Transform mainParent = null;

    [Header("Child")]
    [SerializeField] private ElectricCable electricCable = null;
    [SerializeField] private Animator animRobot = null;
    [SerializeField] private Animator animMagnet = null;

    [Header("Idle Movement")]
    private Vector3 idleMovementOriginalPos_Robot = Vector3.zero;


    private void Awake()
    {
        Update_IdleMovement_Obj(mainParent);

        // World position recorded before any cut, used as the robot's hover origin afterward.
        idleMovementOriginalPos_Robot = animRobot.transform.position;
    }

    public void CutCable()
    {
        SetInitials();

        transform.SetParent(null);
        animMagnet.transform.SetParent(mainParent);

        // Change idle movement obj
        ChangeIdleMovementObj_ToRobot();

        // Robot & Magnet anim
        animRobot.SetBool("empty", true);
        animMagnet.SetTrigger("cut");

        sceneController.soundScript.Play_Cut(transform.position);
    }

    private void ChangeIdleMovementObj_ToRobot()
    {
        Update_IdleMovement_Obj(animRobot.transform);

        Update_IdleMovement_OriginalPos(idleMovementOriginalPos_Robot);
    }
}
