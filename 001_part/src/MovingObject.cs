/*
 * Drives a 2D object along one axis between two bounds, around a circle, or toward a one-off stop
 * coordinate, stepping it in FixedUpdate with a signed speed whose sign gives the direction. The
 * shared flags wait and stop pause motion without clearing speed. Reaching a bound snaps the
 * object onto it. It then either reverses speed through a coroutine and pauses, or ends the run
 * for one-way or counted moves. lastPos and posBeforeStop record each step so other code can read
 * the per-step motion through GetMovementDirection, and a reset coroutine zeroes that reading
 * shortly after motion ends. Off-screen checks, trigger teleports, arrow animators, a driver
 * animator, a looping move sound and a short down-and-up dip are layered on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.Events;
using FMOD.Studio;

/// <summary>
/// Movement runs only while speed is nonzero and both wait and stop are false; OnEnable uses the
/// same test before firing its start event.
/// </summary>
public class MovingObject : MonoBehaviour
{
    /// <summary>
    /// Pauses movement without touching speed; it is set at bounds, during reversals, from
    /// waitForTrigger in Awake, and by the public setters.
    /// </summary>
    [HideInInspector]
    public bool wait
    {
        get; 
        set;
    }
    /// <summary>
    /// Units per second along the movement axis, or radians per second in circle mode; the sign
    /// picks the direction and is flipped at each bound.
    /// </summary>
    public float speed;
    [Tooltip("Vertical movement.")]
    public bool vertical;
    [Tooltip("Circular movement.")]
    public bool circle;
    [Tooltip("Object stops after reaching its first destination.")]
    public bool oneWay;
    /// <summary>
    /// Decremented at each bound while above -1, and the run ends when it reaches exactly 0.
    /// </summary>
    [Tooltip("Stop after all moves ended.")]
    public int moveCount;
    /// <summary>
    /// Starts the object paused and, after a reversal, keeps it paused until SetSpeed,
    /// SetSpeedSmoothly or a wait setter releases it.
    /// </summary>
    public bool waitForTrigger;
    public bool stop;
    /// <summary>
    /// Seconds Wait_Set_WithDelay waits before applying; zero or less applies at once.
    /// </summary>
    [SerializeField] private float waitSetWithDelay;

    [SerializeField][Range(0.0f, 5.0f)]
    private float radius;
    /// <summary>
    /// Initial angle in radians for circle mode; at 0 the object sits straight above the center,
    /// since x uses sine and y uses cosine.
    /// </summary>
    [SerializeField]
    private float startingAngle;

    /// <summary>
    /// Bounds on the active axis: x is the lower bound reached with negative speed, y the upper
    /// bound reached with positive speed; (0, 0) turns bounds off and the object moves without
    /// limit.
    /// </summary>
    public Vector2 movePoints;
    [SerializeField][Range(0.0f, 5.0f)]
    private float waitTimeBeforeDirectionChange;
    public bool destroyAfterExit;
    public bool teleportAfterExit;
    public bool teleportAfterExit_Reverse;
    [SerializeField] private bool disableAfterTeleport;
    /// <summary>
    /// Viewport margin used by UpdateSlow; 0.1 lets the object go a tenth of the screen past the
    /// edge before it is removed or teleported.
    /// </summary>
    public float teleportCamDiff;
    [SerializeField] private bool teleportByTrigger;
    [SerializeField] private bool teleportByTrigger_Sides;
    [Tooltip("Trigger object for teleportation.")]
    public Transform teleportTriggerTarget;
    [Tooltip("Object teleports to this target when triggered.")]
    public Transform teleportTarget;
    public PressurePlatform pressureScript;
    /// <summary>
    /// Lit while speed is positive; arrowDirection2 takes the negative direction, as
    /// ArrowChangeByPos shows.
    /// </summary>
    [SerializeField] private ArrowDirection arrowDirection;
    [SerializeField] private ArrowDirection arrowDirection2;

    [Header("Animation")]
    [SerializeField] private Animator driverAnim;

    [Header("Sound")]
    [SerializeField] private SoundParent soundParent;
    [SerializeField] private PlatformSoundType soundType;

    [Header("Player Initial Step")]
    [Range(0, 60)] public int playerInitialStep_FrameCount;
    [Range(0.0f, 10.0f)] public float playerInitialStep_MovementSpeed;
    [Range(0.0f, 0.2f)] public float playerInitialStep_DirectionChangeTime;
    private Coroutine coroutine_playerInitialStep;
    /// <summary>
    /// How far the running dip has moved the object down, so an interrupted dip can be undone.
    /// </summary>
    private float playerInitialStep_Depth;

    [SerializeField] private UnityEvent StartFunctions;
    [SerializeField] private UnityEvent events_StartMoving;
    [SerializeField] private UnityEvent events_AfterTeleport;
    [SerializeField] private UnityEvent events_ChangeDirection;
    [Tooltip("One way or move count.")]
    [SerializeField] private UnityEvent events_OneWay_Finish;
    
    /// <summary>
    /// One-shot stop coordinates watched by Update; 0 means none, and X is checked before Y.
    /// </summary>
    private float targetPosX;
    private float targetPosY;

    [HideInInspector]
    public Vector2 lastPos;

    /// <summary>
    /// Circle pivot, fixed at the position the object has in Awake.
    /// </summary>
    private Vector2 _center;
    private float _angle;
    /// <summary>
    /// Position after the latest movement step; it stays put while paused, so it marks where motion
    /// stopped.
    /// </summary>
    private Vector2 posBeforeStop;

    private EventInstance soundInstance_Move;
    /// <summary>
    /// Keeps the move sound from being started more than once per run.
    /// </summary>
    private bool moveSoundOn;

    private Coroutine coroutine_movementVelocityReset;
    private Coroutine coroutine_setSpeedSmoothly;
    private ObjectWithSides objSides;
    private ObjectWithSides teleportTargetSides;
    private FallWithGravity fallWithGravity;
    private SceneController sceneScript;

    /// <summary>
    /// Requires an object tagged MainCameraParent that carries a SceneController, since sound and
    /// player access go through it.
    /// </summary>
    private void Awake()
    {
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = cameraParent.GetComponent<SceneController>();
        fallWithGravity = GetComponent<FallWithGravity>();

        _center = transform.position;
        lastPos = transform.position;
        if (startingAngle != 0) _angle = startingAngle;
        // Bounded objects start with both arrows switched off.
        if (movePoints != Vector2.zero && arrowDirection != null)
        {
            arrowDirection.anim.SetBool("off", true);
            if (arrowDirection2 != null) arrowDirection2.anim.SetBool("off", true);
        }
        if (waitForTrigger) wait = true;
        posBeforeStop = transform.position;
    }

    private void Start()
    {
        // Off-screen polling starts only when destroyAfterExit or teleportAfterExit is set;
        // teleporting needs ObjectWithSides on both this object and teleportTarget.
        if (destroyAfterExit || teleportAfterExit)
        {
            if (teleportAfterExit)
            {
                objSides = GetComponent<ObjectWithSides>();
                teleportTargetSides = teleportTarget.GetComponent<ObjectWithSides>();
            }
            StartCoroutine(UpdateSlow(0.25f));
        }
        ArrowChange();
        StartFunctions.Invoke();
    }

    /// <summary>
    /// Runs before Start and again on every reactivation, announcing movement if the object would
    /// move.
    /// </summary>
    private void OnEnable()
    {
        if (speed != 0.0f && wait == false && stop == false)
        {
            if (events_StartMoving != null) events_StartMoving.Invoke();
        }
    }

    /// <summary>
    /// Every time seconds, checks whether the object has left the view past teleportCamDiff. By
    /// default that means past the left or bottom edge; with the reverse flag it means past the
    /// right or top edge. Viewport coordinates run 0 to 1, so with a margin of 0.1 the horizontal
    /// check fails once x drops below -0.1.
    /// </summary>
    private IEnumerator UpdateSlow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            Vector3 viewCenter = Camera.main.WorldToViewportPoint(transform.position);

            bool isWithinBounds = false;

            if (teleportAfterExit_Reverse == false)
            {
                if (vertical == false)
                {
                    if (viewCenter.x >= -teleportCamDiff) isWithinBounds = true;
                }
                else
                {
                    if (viewCenter.y >= -teleportCamDiff) isWithinBounds = true;
                }
            }
            else
            {
                if (vertical == false)
                {
                    if (viewCenter.x <= 1 + teleportCamDiff) isWithinBounds = true;
                }
                else
                {
                    if (viewCenter.y <= 1 + teleportCamDiff) isWithinBounds = true;
                }
            }

            if (isWithinBounds) continue;

            // Deactivating the GameObject also halts this coroutine, so the loop ends here.
            if (destroyAfterExit)
            {
                Stop_Sound_Move();
                gameObject.SetActive(false);
            }
            else if (teleportAfterExit)
            {
                // Leaving on the left re-enters beyond the target's right side, offset by both
                // objects' extents so they do not overlap: target x 20, target rightWidth 1 and
                // own rightWidth 0.5 give x 21.5. The reverse and vertical cases mirror this.
                if (teleportAfterExit_Reverse == false)
                {
                    if (vertical)
                    {
                        transform.position = new Vector3(transform.position.x, teleportTarget.position.y + teleportTargetSides.upHeight + objSides.upHeight, transform.position.z);
                    }
                    else
                    {
                        transform.position = new Vector3(teleportTarget.position.x + teleportTargetSides.rightWidth + objSides.rightWidth, transform.position.y, transform.position.z);
                    }
                }
                else
                {
                    if (vertical)
                    {
                        transform.position = new Vector3(transform.position.x, teleportTarget.position.y - (teleportTargetSides.bottomHeight + objSides.bottomHeight), transform.position.z);
                    }
                    else
                    {
                        transform.position = new Vector3(teleportTarget.position.x - (teleportTargetSides.leftWidth + objSides.leftWidth), transform.position.y, transform.position.z);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Stops the object once it reaches or passes the MoveToPosX or MoveToPosY target in its
    /// direction of travel: with speed -2 and target 5, it stops when x is at or below 5. With
    /// speed 0 nothing is checked, so the target stays pending.
    /// </summary>
    private void Update()
    {
        if (targetPosX != 0.0f)
        {
            if (speed < 0.0f)
            {
                if (transform.position.x <= targetPosX)
                {
                    SpeedZero_TargetPosZero();
                    return;
                }
            }
            else if (speed > 0.0f)
            {
                if (transform.position.x >= targetPosX)
                {
                    SpeedZero_TargetPosZero();
                    return;
                }
            }
        }
        else if (targetPosY != 0.0f)
        {
            if (speed < 0.0f)
            {
                if (transform.position.y <= targetPosY)
                {
                    SpeedZero_TargetPosZero();
                    return;
                }
            }
            else if (speed > 0.0f)
            {

                if (transform.position.y >= targetPosY)
                {
                    SpeedZero_TargetPosZero();
                    return;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (speed != 0.0f && wait == false && stop == false)
        {
            Vector2 objDiff = Vector2.zero;
            // Recorded before the step so lastPos and posBeforeStop bracket exactly one step.
            lastPos = transform.position;
            if (circle)
            {
                // Angle advances by speed times the step; offset (sin, cos) times radius moves
                // clockwise for positive speed.
                _angle += speed * Time.fixedDeltaTime;
                Vector2 offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * radius;
                transform.position = _center + offset;
                posBeforeStop = transform.position;
                objDiff = new Vector2(transform.position.x, transform.position.y) - lastPos;
            }
            else
            {
                if (movePoints != Vector2.zero)
                {
                    // Tolerance is 1% of the absolute speed: speed 3 gives 0.03, so with bounds
                    // (0, 10) a rightward object counts as arrived once x reaches 9.97 and is
                    // snapped to exactly 10. Any overshoot past the bound is snapped back the same
                    // way.
                    float absSpeed = speed;
                    if (absSpeed < 0.0f) absSpeed *= -1;
                    float diffControl = absSpeed * 0.01f;

                    if (vertical == false)
                    {
                        if ((speed > 0.0f && transform.position.x >= movePoints.y - diffControl) || (speed < 0.0f && transform.position.x <= movePoints.x + diffControl))
                        {
                            if (speed > 0.0f)
                            {
                                transform.position = new Vector3(movePoints.y, transform.position.y, transform.position.z);
                            }
                            else
                            {
                                transform.position = new Vector3(movePoints.x, transform.position.y, transform.position.z);
                            }
                            // DirectionChange runs before wait is set; by then its coroutine has
                            // already paused the object, flipped speed and, unless waitForTrigger
                            // is set, scheduled the release.
                            DirectionChange();
                            posBeforeStop = transform.position;
                            // Setting wait here also skips the translate below for this step, and
                            // keeps the object parked when the run has just finished.
                            wait = true;
                        }
                    }
                    else
                    {
                        if ((speed > 0.0f && transform.position.y >= movePoints.y - diffControl) || (speed < 0.0f && transform.position.y <= movePoints.x + diffControl))
                        {
                            if (speed > 0.0f)
                            {
                                transform.position = new Vector3(transform.position.x, movePoints.y, transform.position.z);
                            }
                            else
                            {
                                transform.position = new Vector3(transform.position.x, movePoints.x, transform.position.z);
                            }
                            DirectionChange();
                            posBeforeStop = transform.position;
                            wait = true;
                        }
                    }
                }
                if (wait == false)
                {
                    if (vertical)
                    {
                        objDiff = Vector2.up * speed * Time.fixedDeltaTime;
                    }
                    else
                    {
                        objDiff = Vector2.right * speed * Time.fixedDeltaTime;
                    }
                    // Translate moves in the object's local axes.
                    transform.Translate(objDiff);
                    posBeforeStop = transform.position;
                }
            }
            // A climbing player without a parent gets the same step applied so it rides along; a
            // player with a parent is left alone here.
            if (sceneScript.pScript.climbing && sceneScript.pScript.climbObj == gameObject && objDiff != Vector2.zero && sceneScript.player.transform.parent == null)
            {
                sceneScript.player.transform.Translate(objDiff);
            }
            DriverAnim_Toggle(true);
            Play_Sound_Move();
        }
        else
        {
            DriverAnim_Toggle(false);
            Stop_Sound_Move();
        }
    }

    /// <summary>
    /// Ends a MoveToPos run: clearing both targets keeps a stale one from stopping a later run, and
    /// the arrow turns off because speed is now 0.
    /// </summary>
    private void SpeedZero_TargetPosZero()
    {
        speed = 0.0f;
        targetPosX = 0.0f;
        targetPosY = 0.0f;
        ArrowChange();
        MovementVelocityReset();
    }

    /// <summary>
    /// Starts or changes motion at once and releases both pause flags; stop stays as it was.
    /// </summary>
    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
        ArrowChange();
        waitForTrigger = false;
        wait = false;
        if (events_StartMoving != null) events_StartMoving.Invoke();
    }

    /// <summary>
    /// Scales speed without touching pauses, arrows or events; a negative multiplier reverses
    /// direction.
    /// </summary>
    public void SetSpeed_Multiply(float multiplier)
    {
        speed *= multiplier;
    }

    /// <summary>
    /// ArrowChange reads the speed as it is before the ramp starts; a running ramp is replaced by
    /// the new one.
    /// </summary>
    public void SetSpeedSmoothly(float newSpeed)
    {
        ArrowChange();
        waitForTrigger = false;
        wait = false;
        if (coroutine_setSpeedSmoothly != null)
        {
            StopCoroutine(coroutine_setSpeedSmoothly);
        }
        coroutine_setSpeedSmoothly = StartCoroutine(Coroutine_SetSpeedSmoothly(newSpeed));
        if (events_StartMoving != null) events_StartMoving.Invoke();
    }

    /// <summary>
    /// Each physics step closes a fixedDeltaTime fraction of the gap. With 0.02 s steps, going from
    /// 0 to 5 closes 2% per step and needs about 228 steps, roughly 4.6 s, before the gap falls
    /// under 0.05 and the final value is set.
    /// </summary>
    private IEnumerator Coroutine_SetSpeedSmoothly(float newSpeed)
    {
        while (!(speed > newSpeed - .05f && speed < newSpeed + .05f)) 
        { 
            speed = Mathf.Lerp(speed, newSpeed, Time.fixedDeltaTime); 
            yield return new WaitForFixedUpdate(); 
        }
        speed = newSpeed;
        coroutine_setSpeedSmoothly = null;
    }

    /// <summary>
    /// The object must already be heading toward the coordinate, since Update only stops it and
    /// never reverses it.
    /// </summary>
    public void MoveToPosX(float posX)
    {
        targetPosX = posX;
    }

    public void MoveToPosY(float posY)
    {
        targetPosY = posY;
    }

    /// <summary>
    /// Replaces one bound and keeps the other.
    /// </summary>
    public void Set_MovePoints_X(float value)
    {
        movePoints = new Vector2(value, movePoints.y);
    }

    public void Set_MovingPoints_Y(float value)
    {
        movePoints = new Vector2(movePoints.x, value);
    }

    private void ArrowChange()
    {
        if (arrowDirection != null)
        {
            if (speed == 0.0f)
            {
                arrowDirection.anim.SetBool("on", false);
            }
            else
            {
                arrowDirection.anim.SetBool("on", true);
            }
        }
    }

    private void Arrow2Change()
    {
        if (arrowDirection2 != null)
        {
            if (speed == 0.0f)
            {
                arrowDirection2.anim.SetBool("on", false);
            }
            else
            {
                arrowDirection2.anim.SetBool("on", true);
            }
        }
    }

    /// <summary>
    /// Lights the arrow for the current direction and turns the other off: arrowDirection for
    /// positive speed, arrowDirection2 for negative.
    /// </summary>
    private void ArrowChangeByPos()
    {
        if (speed < 0.0f)
        {
            if (arrowDirection != null)
            {
                arrowDirection.anim.SetBool("off", true);
                arrowDirection.anim.SetBool("on", false);
            }
            if (arrowDirection2 != null)
            {
                arrowDirection2.anim.SetBool("off", false);
                arrowDirection2.anim.SetBool("on", true);
            }
        }
        else
        {
            if (arrowDirection2 != null)
            {
                arrowDirection2.anim.SetBool("off", true);
                arrowDirection2.anim.SetBool("on", false);
            }
            if (arrowDirection != null)
            {
                arrowDirection.anim.SetBool("off", false);
                arrowDirection.anim.SetBool("on", true);
            }
        }
    }

    public void ArrowManualFlicker(Animator anim)
    {
        anim.SetBool("off", false);
        anim.SetBool("on", false);
        anim.SetTrigger("flicker");
    }

    /// <summary>
    /// Runs the driver animation only while moving by enabling or disabling its Animator component;
    /// without one nothing happens.
    /// </summary>
    private void DriverAnim_Toggle(bool state)
    {
        if (driverAnim == null) return;
        driverAnim.enabled = state;
    }

    /// <summary>
    /// Pauses without losing speed; the velocity reset only runs if a speed is set.
    /// </summary>
    public void Stop()
    {
        stop = true;
        if (speed != 0.0f)
        {
            MovementVelocityReset();
        }
    }

    /// <summary>
    /// Clears stop only, so a pending wait still holds the object.
    /// </summary>
    public void ContinueMoving()
    {
        stop = false;
        if (events_StartMoving != null) events_StartMoving.Invoke();
    }

    public void Wait_Set(bool state)
    {
        wait = state;
    }

    /// <summary>
    /// Each call starts its own timer, so overlapping calls apply in the order their timers expire.
    /// </summary>
    public void Wait_Set_WithDelay(bool state)
    {
        if (waitSetWithDelay > 0.0f)
        {
            StartCoroutine(Coroutine_Wait_Set(state));
        }
        else
        {
            wait = state;
        }
    }

    private IEnumerator Coroutine_Wait_Set(bool state)
    {
        yield return new WaitForSeconds(waitSetWithDelay);
        wait = state;
    }

    /// <summary>
    /// Called at a bound. With moveCount 2, the first bound leaves 1 and reverses, and the second
    /// leaves 0 and ends the run. -1 is never decremented, and a starting 0 becomes -1 at the first
    /// bound. On finishing, both arrows go off and the wait set by FixedUpdate is not cleared.
    /// </summary>
    private void DirectionChange()
    {
        MovementVelocityReset();
        if (moveCount > -1)
        {
            moveCount--;
        }
        if (oneWay == true || moveCount == 0)
        {
            if (arrowDirection2 != null)
            {
                arrowDirection2.anim.SetBool("off", true);
                arrowDirection2.anim.SetBool("on", false);
            }
            if (arrowDirection != null)
            {
                arrowDirection.anim.SetBool("off", true);
                arrowDirection.anim.SetBool("on", false);
            }
            if (events_OneWay_Finish != null) events_OneWay_Finish.Invoke();
        }
        else
        {
            // The coroutine runs up to its first yield before the event fires, so listeners
            // already see the flipped speed.
            StartCoroutine(DirectionChangeCoroutine());
            events_ChangeDirection.Invoke();
        }
    }

    /// <summary>
    /// The arrow of the current direction goes off and the arrow of the coming direction flickers.
    /// Then speed flips sign, and after the wait time ArrowChangeByPos lights the new arrow and
    /// movement resumes. With waitForTrigger the whole body runs without yielding and wait stays
    /// true until a later release.
    /// </summary>
    private IEnumerator DirectionChangeCoroutine()
    {
        wait = true;
        if (speed > 0.0f)
        {
            if (arrowDirection != null)
            {
                arrowDirection.anim.SetBool("on", false);
                arrowDirection.anim.SetBool("off", true);
            }
            if (arrowDirection2 != null)
            {
                arrowDirection2.anim.SetBool("on", false);
                arrowDirection2.anim.SetBool("off", false);
                arrowDirection2.anim.SetTrigger("flicker");
            }
        }
        else
        {
            if (arrowDirection2 != null)
            {
                arrowDirection2.anim.SetBool("on", false);
                arrowDirection2.anim.SetBool("off", true);
            }
            if (arrowDirection != null)
            {
                arrowDirection.anim.SetBool("on", false);
                arrowDirection.anim.SetBool("off", false);
                arrowDirection.anim.SetTrigger("flicker");
            }
        }
        speed *= -1.0f;
        if (waitForTrigger == false) yield return new WaitForSeconds(waitTimeBeforeDirectionChange);
        ArrowChangeByPos();
        if (waitForTrigger == false) wait = false;
    }

    /// <summary>
    /// Restarts the countdown so only one reset runs at a time.
    /// </summary>
    private void MovementVelocityReset()
    {
        if (coroutine_movementVelocityReset != null)
        {
            StopCoroutine(coroutine_movementVelocityReset);
        }
        coroutine_movementVelocityReset = StartCoroutine(MovementVelocityResetCoroutine());
    }

    /// <summary>
    /// Keeps the last step readable through GetMovementDirection. While wait holds, lastPos is left
    /// alone for up to 15 physics steps and then set to the current position, so the direction
    /// reads zero. If wait is false at a step, as after Stop or when moving resumes, lastPos is
    /// reset at that step instead.
    /// </summary>
    private IEnumerator MovementVelocityResetCoroutine()
    {
        int count = 15;
        while (count > 0)
        {
            yield return new WaitForFixedUpdate();
            count--;
            if (wait == false)
            {
                lastPos = transform.position;
                coroutine_movementVelocityReset = null;
                yield break;
            }
        }
        lastPos = transform.position;
        coroutine_movementVelocityReset = null;
    }

    /// <summary>
    /// Returns the latest per-step displacement; while waiting it is halved, so a 0.06 step reads
    /// 0.03, and after the reset coroutine has run it is zero.
    /// </summary>
    public Vector2 GetMovementDirection()
    {
        Vector2 direction = posBeforeStop - lastPos;
        if (wait == true)
        {
            direction = direction * 0.5f;
        }
        return direction;
    }

    public void PlayerInitialStep()
    {
        if (coroutine_playerInitialStep != null)
        {
            StopCoroutine(coroutine_playerInitialStep);
            // A dip cut short is undone first, so the new one starts from the rest height.
            transform.Translate(Vector2.up * playerInitialStep_Depth);
            playerInitialStep_Depth = 0;
        }
        // No dip runs once FallWithGravity reports fell.
        if (fallWithGravity != null && fallWithGravity.fell)
        {
            return;
        }
        coroutine_playerInitialStep = StartCoroutine(Coroutine_PlayerInitialStep());
    }

    /// <summary>
    /// Sinks for the set number of physics steps, pauses, then rises by the same amount. For
    /// example, 10 steps at 2 units per second with 0.02 s steps move 0.04 per step, 0.4 down and
    /// 0.4 back, leaving the depth at 0.
    /// </summary>
    private IEnumerator Coroutine_PlayerInitialStep()
    {
        int frameCount = 0;
        while (frameCount < playerInitialStep_FrameCount)
        {
            frameCount++;
            transform.Translate(Vector2.down * playerInitialStep_MovementSpeed * Time.fixedDeltaTime);
            playerInitialStep_Depth += playerInitialStep_MovementSpeed * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(playerInitialStep_DirectionChangeTime);
        frameCount = 0;
        while(frameCount < playerInitialStep_FrameCount)
        {
            frameCount++;
            transform.Translate(Vector2.up * playerInitialStep_MovementSpeed * Time.fixedDeltaTime);
            playerInitialStep_Depth -= playerInitialStep_MovementSpeed * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        if (coroutine_playerInitialStep != null)
        {
            coroutine_playerInitialStep = null;
        }
    }

    /// <summary>
    /// Requires a BoxCollider2D on this object.
    /// </summary>
    public void DisableColl()
    {
        BoxCollider2D coll = GetComponent<BoxCollider2D>();
        coll.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        // With teleportTriggerTarget assigned only that transform triggers; otherwise a collider
        // on layer 20 tagged SpawnTriggerTarget does.
        if (teleportByTrigger)
        {
            bool teleportActivate = false;
            if (teleportTriggerTarget)
            {
                if (_coll.transform == teleportTriggerTarget)
                {
                    teleportActivate = true;
                }
            }
            else
            {
                if (_coll.gameObject.layer == 20) // Spawn Trigger
                {
                    if (_coll.CompareTag("SpawnTriggerTarget"))
                    {
                        teleportActivate = true;
                    }
                }
            }
            if (teleportActivate)
            {
                if (teleportByTrigger_Sides)
                {
                    // Extents are fetched here when missing, since Start only fetches them for
                    // teleportAfterExit.
                    if (objSides == null)
                    {
                        objSides = GetComponent<ObjectWithSides>();
                    }
                    if (teleportTargetSides == null)
                    {
                        teleportTargetSides = teleportTarget.GetComponent<ObjectWithSides>();
                    }
                    int diff = 1;
                    if (speed < 0.0f)
                    {
                        diff = -1;
                    }
                    if (vertical)
                    {
                        // Moving down places it above the target, moving up places it below, each
                        // spaced by the objects' side extents; on x, moving left places it right.
                        transform.position = new Vector3(transform.position.x, teleportTarget.position.y + (diff < 0 ? teleportTargetSides.upHeight + objSides.upHeight : -(teleportTargetSides.bottomHeight + objSides.bottomHeight)), transform.position.z);
                    }
                    else
                    {
                        transform.position = new Vector3(teleportTarget.position.x + (diff < 0 ? teleportTargetSides.rightWidth + objSides.rightWidth : -(teleportTargetSides.leftWidth + objSides.leftWidth)), transform.position.y, transform.position.z);
                    }
                }
                else
                {
                    // Without sides the object takes the target's coordinate on the moving axis
                    // only.
                    if (vertical)
                    {
                        transform.position = new Vector3(transform.position.x, teleportTarget.position.y, transform.position.z);
                    }
                    else
                    {
                        transform.position = new Vector3(teleportTarget.position.x, transform.position.y, transform.position.z);
                    }
                }
                // The after-teleport event below still fires after deactivation, because the
                // method keeps running.
                if (disableAfterTeleport)
                {
                    Stop_Sound_Move();
                    gameObject.SetActive(false);
                }
                if (events_AfterTeleport != null) events_AfterTeleport.Invoke();
            }
        }
    }

    /// <summary>
    /// Called on every moving physics step, but moveSoundOn lets only the first call start an
    /// instance. Types other than the two handled return without setting the flag, so they try
    /// again each step and start nothing.
    /// </summary>
    public void Play_Sound_Move()
    {
        if (moveSoundOn) return;
        if (soundType == PlatformSoundType.NoSound) return;

        switch (soundType)
        {
            case PlatformSoundType.Container:
                soundInstance_Move = sceneScript.soundScript.Play_Platform_Move(soundParent.gameObject);
                break;
            case PlatformSoundType.Train_Fast:
                soundInstance_Move = sceneScript.soundScript.Play_Train_Fast(soundParent.gameObject);
                break;
            default:
                return;
        }

        moveSoundOn = true;
    }

    public void Stop_Sound_Move()
    {
        // Only stops an instance that Play_Sound_Move actually started.
        if (moveSoundOn == false) return;
        if (soundType == PlatformSoundType.NoSound) return;

        sceneScript.soundScript.StopEventInstance(soundInstance_Move);
        moveSoundOn = false;
    }
}
