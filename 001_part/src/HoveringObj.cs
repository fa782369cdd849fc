/*
 * Makes an object bob back and forth around a rest position, using a coroutine that runs once per
 * physics step and keeps pulling its speed back toward that position. Start finds the scene
 * controller and starts the loop if hoverActiveOnStart is set. The two public methods start and
 * stop the loop, and stopping also fades out and releases the hover sound. Subclasses can change
 * which transform moves and where its rest point is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoveringObj : MonoBehaviour
{
    [Header("Status")]
    [SerializeField] private bool hoverActiveOnStart = true;

    [Header("Idle Movement")]
    [SerializeField] private float idleMovementSpeedChangeRate = 0.025f;
    [SerializeField] private float idleMovementInitialSpeed = -0.5f;
    [SerializeField][Range(0.0f, 2.0f)] private float rndDelayTime;

    [Header("Speed")]
    [SerializeField] private bool limitMaxSpeed = false;
    /// <summary>
    /// Absolute value of idleMovementInitialSpeed, set when the loop starts and used as the clamp
    /// when limitMaxSpeed is on; an initial speed of -0.5 keeps speed between -0.5 and 0.5.
    /// </summary>
    private float maxSpeed = 0f;

    [Header("Idle Movement")]
    [SerializeField] private SoundParent soundParent;
    [SerializeField] private HoverSoundType soundType;
    private FMOD.Studio.EventInstance soundInstance_Hover;

    private Transform idleMovementObj;
    private Vector3 idleMovementOriginalPos;
    private Coroutine coroutine_IdleFloat;

    protected SceneController sceneController;

    private void Start()
    {
        SetInitials();
        if (hoverActiveOnStart)
        {
            Coroutine_IdleFloat_Start();
        }
    }

    /// <summary>
    /// Finds the SceneController once, through the object tagged MainCameraParent, and later calls
    /// return at once. On that first run it also makes this object's transform the one that moves,
    /// unless a subclass has already set another.
    /// </summary>
    protected void SetInitials()
    {
        if (sceneController != null) return;
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();
        if (sceneController != null)
        {
            sceneController.SetInitials();
        }
        if (idleMovementObj == null)
        {
            idleMovementObj = transform;
        }
    }

    public void Coroutine_IdleFloat_Start()
    {
        if (coroutine_IdleFloat != null) return;
        coroutine_IdleFloat = StartCoroutine(Coroutine_IdleFloat());
    }

    public void Coroutine_IdleFloat_Stop()
    {
        // Stopping leaves the object where it is, and a later start takes that spot as the new
        // rest position.
        if (coroutine_IdleFloat == null) return;
        StopCoroutine(coroutine_IdleFloat);
        coroutine_IdleFloat = null;
        if (soundInstance_Hover.isValid())
        {
            soundInstance_Hover.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            soundInstance_Hover.release();
        }
    }

    private IEnumerator Coroutine_IdleFloat()
    {
        // Waits a random time between 0.1 and rndDelayTime seconds before bobbing starts; a value
        // of zero skips the wait.
        if (rndDelayTime > 0.0f) 
        {
            yield return new WaitForSeconds(Random.Range(0.1f, rndDelayTime));
        }
        SetInitials();
        idleMovementOriginalPos = idleMovementObj.position;
        maxSpeed = idleMovementInitialSpeed;
        if (maxSpeed < 0f) maxSpeed *= -1;
        float speed = idleMovementInitialSpeed;
        Vector2 movement = new Vector2(0f, idleMovementInitialSpeed);
        // Any sound type other than the zero value starts the looping hover sound on the sound
        // parent.
        if (soundType != 0)
        {
            soundInstance_Hover = sceneController.soundScript.Play_DroidCam_Loop(soundParent.gameObject);
        }
        while (true)
        {
            // The object bobs along local up only when its z rotation is exactly zero; any other
            // rotation makes it bob along local right.
            bool bobsVertically = idleMovementObj.localRotation.eulerAngles.z == 0.0f;
            // Speed is pushed back toward the rest position every physics step, so the object
            // overshoots and oscillates instead of settling.
            Vector3 bobAxis = bobsVertically ? idleMovementObj.up : idleMovementObj.right;
            float bobOffset = Vector3.Dot(idleMovementObj.position - idleMovementOriginalPos, bobAxis);
            // With the defaults, speed starts at -0.5, so the object sinks below rest. Each step
            // below rest adds 0.025, so it stops sinking after 20 steps and then rises back past
            // rest.
            if (bobOffset > 0f)
            {
                speed -= idleMovementSpeedChangeRate;
            }
            else if (bobOffset < 0f)
            {
                speed += idleMovementSpeedChangeRate;
            }
            if (limitMaxSpeed)
            {
                if (speed < -maxSpeed)
                {
                    speed = -maxSpeed;
                }
                else if (speed > maxSpeed)
                {
                    speed = maxSpeed;
                }
            }
            if (bobsVertically)
            {
                movement = new Vector2(0f, speed);
            }
            else
            {
                movement = new Vector2(speed, 0f);
            }
            idleMovementObj.Translate(movement * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Lets subclasses move a different transform; the rest position is read from this transform
    /// when the loop starts.
    /// </summary>
    protected void Update_IdleMovement_Obj(Transform newObj)
    {
        idleMovementObj = newObj;
    }

    protected void Update_IdleMovement_OriginalPos(Vector3 newPos)
    {
        idleMovementOriginalPos = newPos;
    }
}
