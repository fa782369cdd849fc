/*
 * On the first Player-tagged entry, disables its collider. For each of stop, disableFire,
 * disableMelee and disableJumpAndSwipe that is set, it turns off the matching player ability
 * through the scene controller's player. It only turns abilities off and never turns them back on.
 */
using UnityEngine;

public class VariousTriggers : MonoBehaviour
{
    public bool stop;
    public bool disableFire;
    public bool disableMelee;
    public bool disableJumpAndSwipe;
    public bool moveRight;

    private int enterTimes = 0;

    private SceneController sceneScript;

    private BoxCollider2D bColl;

    private void OnEnable()
    {
        GameObject ssRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = ssRef.GetComponent<SceneController>();

        bColl = GetComponent<BoxCollider2D>();
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            bColl.enabled = false;

            // enterTimes is never reset, even when OnEnable runs again, so the ability changes
            // happen for one entry per instance at most.
            enterTimes++;
            if (enterTimes <= 1)
            {
                if (stop)
                {
                    sceneScript.pScript.CanMoveChange(false);
                }

                if (disableFire)
                {
                    sceneScript.pScript.CanFireChange(false);
                }

                if (disableMelee)
                {
                    sceneScript.pScript.CanMeleeChange(false);
                }

                if (disableJumpAndSwipe)
                {
                    sceneScript.pScript.CanJumpAndSlideChange(false);
                }
            }
        }
    }
}
