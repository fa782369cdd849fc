/*
 * Drives a platform that extends from its start position by moveRange and then retracts, with the
 * kill zone armed while it extends. Awake records basePos, decides from the rotation whether
 * travel is along x or y, and keeps only the climb and glue objects for that axis. Start, or a
 * later StartMovement call, launches MovementCoroutine, which moves the platform one step per
 * fixed update. The onMoveBack and onCrush flags pick the phase for each step, and
 * stopAfterActiveMovement, workOnlyOnce and closeMovement decide where the loop ends.
 * coroutine_movement also serves as the running guard, so each instance runs at most one loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;



public class CrushPlatform : MonoBehaviour
{
    /// <summary>
    /// Signed travel from basePos. A positive value targets +y (or +x when horizontal) and a
    /// negative value targets -y or -x; the end checks branch on the sign.
    /// </summary>
    [Range(-50f, 50f)]
    public float moveRange;
    /// <summary>
    /// Units per second while extending. It is multiplied by Time.fixedDeltaTime because the loop
    /// advances once per fixed update.
    /// </summary>
    [Range(0f, 100f)]
    public float crushSpeed;
    /// <summary>
    /// Units per second while retracting to basePos.
    /// </summary>
    [Range(0f, 20f)]
    public float moveBackSpeed;
    /// <summary>
    /// Impulse given to glued enemies and the player when an upward vertical crush ends and
    /// killOnEnd is false.
    /// </summary>
    [SerializeField]
    Vector2 moveBackForce;
    [SerializeField]
    bool killOnEnd;
    [SerializeField]
    [Tooltip("Disable collider on fully moved back.")]
    bool disableCollOnMovedBack;
    [SerializeField]
    bool disableWallTrigger;


    [Header("Timings")]
    [Range(0f, 10f)]
    public float waitBeforeCrush;
    [Range(0f, 5f)]
    public float shakeAnimTime;
    /// <summary>
    /// Pause at the fully extended position before retracting.
    /// </summary>
    [Range(0f, 10f)]
    public float waitBeforeMoveBack;
    /// <summary>
    /// Applied once per MovementCoroutine run, before its first phase check.
    /// </summary>
    [Range(0f, 10f)]
    public float waitBeforeFirstCrush;
    /// <summary>
    /// When set, Start does not launch the loop, so StartMovement or StartMovement_Override must be
    /// called.
    /// </summary>
    [SerializeField]
    [Tooltip("Start after triggered.")]
    bool waitForTrigger;
    /// <summary>
    /// Ends the loop as soon as a crush reaches its end, leaving the platform extended. A later run
    /// first retracts it and then stops at basePos.
    /// </summary>
    [Tooltip("Mechanism will stop after active movement ends.")]
    public bool stopAfterActiveMovement;
    /// <summary>
    /// Lets one crush-and-retract cycle finish, then ends the loop at basePos.
    /// </summary>
    [Tooltip("Mechanism will stop after crushing and moving back.")]
    public bool workOnlyOnce;
    /// <summary>
    /// Set by CloseMechanismAndStopMovement and cleared only by StartMovement_Override.
    /// </summary>
    bool closeMovement;


    [Header("Shake")]
    [SerializeField]
    Shake shake;


    [Header("Others")]
    [SerializeField]
    private Killzone killzone;
    [SerializeField]
    private GameObject climbSides;
    [SerializeField]
    private GameObject climbSidesHorizontal;
    [SerializeField]
    private GameObject glue;
    [SerializeField]
    private GameObject glueHorizontal;
    [SerializeField]
    private EffectCreator effectCreator;
    [SerializeField]
    private GameObject wallTrigger;
    [SerializeField]
    private GameObject wallRemnant;
    /// <summary>
    /// Glue for the active axis, chosen in Awake. Its listEnemy and playerOnGlue are read when an
    /// upward vertical crush ends.
    /// </summary>
    PressureGlue glueScript;
    [SerializeField]
    Animator spriteAnim;


    /// <summary>
    /// Phase flags read on every step. MovementCoroutine sets onMoveBack first, so a platform away
    /// from basePos retracts before it crushes.
    /// </summary>
    bool onCrush;
    bool onMoveBack;
    bool horizontal;
    /// <summary>
    /// Every target, end check and retract aims at this position.
    /// </summary>
    Vector3 basePos;
    /// <summary>
    /// Position at the end of the previous step; the collider adjustment uses it to get the
    /// movement made in one step.
    /// </summary>
    Vector3 lastFramePos;
    /// <summary>
    /// Null when idle. StartMovement checks it so a second loop is never started.
    /// </summary>
    Coroutine coroutine_movement;
    Rigidbody2D rBody;
    BoxCollider2D bColl;


    [HideInInspector]
    public SceneController sceneScript;


    private void Awake()
    {
        // Requires an object tagged MainCameraParent that has a SceneController; its soundScript
        // and pScript are used during crushes.
        GameObject camPar = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = camPar.GetComponent<SceneController>();

        rBody = GetComponent<Rigidbody2D>();
        bColl = GetComponent<BoxCollider2D>();

        // Captured before any movement, so the platform must be at its rest position when Awake
        // runs.
        basePos = transform.position;


        // Set glue states
        if (moveRange < 0)
        {
            // A platform moving down has its vertical glue switched off. glueScript is still taken
            // from that glue below, but it is only read when moveRange is positive.
            glue.SetActive(false);
        }

        WallTrigger_SetActive(false);

        // Rotations of about ±90 degrees (eulerAngles.z is 0-360, so -90 reads as 270) move the
        // platform on x, and the horizontal climb and glue objects are used instead.
        if ((transform.eulerAngles.z > 80f && transform.eulerAngles.z < 100f)
            || (transform.eulerAngles.z > 260f
                && transform.eulerAngles.z < 280f))
        {
            horizontal = true;

            if (climbSides.activeInHierarchy)
            {
                climbSides.SetActive(false);
            }
            if (glue.activeInHierarchy)
            {
                glue.SetActive(false);
            }

            glueScript = glueHorizontal.GetComponent<PressureGlue>();

            // When the platform is flipped on y, the first child of the horizontal climb object is
            // renamed RightSide.
            if (transform.localScale.y < 0)
            {
                climbSidesHorizontal.transform.GetChild(0).name = "RightSide";
            }
        }
        else
        {
            if (climbSidesHorizontal.activeInHierarchy)
            {
                climbSidesHorizontal.SetActive(false);
            }
            if (glueHorizontal.activeInHierarchy)
            {
                glueHorizontal.SetActive(false);
            }

            glueScript = glue.GetComponent<PressureGlue>();
        }
    }

    private void Start()
    {
        if (!waitForTrigger)
        {
            StartMovement();
        }

        if (wallRemnant != null)
        {
            // In scenes whose name contains Roof, the remnant is hidden. Elsewhere it is detached
            // from this object so it no longer follows the platform's transform.
            if (sceneScript.sceneName.Contains("Roof"))
            {
                wallRemnant.SetActive(false);
                return;
            }
            wallRemnant.transform.SetParent(null);
        }
    }

    /// <summary>
    /// Clears closeMovement first, so a mechanism that was closed crushes normally again. A loop
    /// that is already running simply continues with the flag cleared.
    /// </summary>
    public void StartMovement_Override()
    {
        closeMovement = false;
        if (coroutine_movement != null)
            return;

        coroutine_movement = StartCoroutine(MovementCoroutine());
    }

    public void StartMovement()
    {
        if (coroutine_movement != null)
            return;

        coroutine_movement = StartCoroutine(MovementCoroutine());
    }

    public void CloseMechanismAndStopMovement()
    {
        closeMovement = true;

        StartCoroutine(Coroutine_CloseMechanismAndStopMovement());
    }

    /// <summary>
    /// The 0.1 s delay lets a running loop reach its close check, break and clear
    /// coroutine_movement. The restart then retracts the platform to basePos and stops there once
    /// loopCount is above zero. If it starts at basePos, it runs one wind-up (waits, shake, sound)
    /// and then stops at the close check. If the old loop is still running, StartMovement does
    /// nothing and that loop handles the flag itself.
    /// </summary>
    IEnumerator Coroutine_CloseMechanismAndStopMovement()
    {
        yield return new WaitForSeconds(.1f);

        StartMovement();
    }

    IEnumerator MovementCoroutine()
    {
        // The kill zone stays off until a crush is armed. The wall trigger stays on for the whole
        // run unless disableWallTrigger is set.
        if (killzone.gameObject.activeInHierarchy)
            killzone.gameObject.SetActive(false);

        if (!disableWallTrigger)
            WallTrigger_SetActive(true);

        // Mechanism wait before first crush
        if (waitBeforeFirstCrush > 0)
            yield return new WaitForSeconds(waitBeforeFirstCrush);

        onMoveBack = true;

        // Starts at -1 so the first step sees 0. The stop-at-basePos break needs loopCount above
        // 0, so a run that starts at basePos arms at least one crush.
        int loopCount = -1;
        while (true)
        {
            loopCount++;
            #region Crush
            if (onCrush)
            {
                // Check whether platform reached the end of its range (fully crushed)
                if ((!horizontal && moveRange > 0 && transform.position.y >= basePos.y + moveRange - .01f)
                    || (moveRange < 0 && transform.position.y <= basePos.y + moveRange + .01f)
                    || (horizontal && moveRange > 0 && transform.position.x >= basePos.x + moveRange - .01f)
                    || (moveRange < 0 && transform.position.x <= basePos.x + moveRange + .01f))
                {
                    // Hands control to the retract phase and disarms the kill zone before any
                    // effects or pushes.
                    onCrush = false;
                    onMoveBack = true;
                    killzone.gameObject.SetActive(false);

                    if (effectCreator != null)
                    {
                        // The crush sound plays only when CreateEffects reports success.
                        if (effectCreator.CreateEffects())
                        {
                            sceneScript.soundScript.Play_PlatformCrush_Crush(transform.position);
                        }
                    }

                    if (moveRange != 0)
                    {
                        if (!horizontal)
                        {
                            // The vertical climb sides come back only when the platform is not
                            // flipped on y.
                            if (transform.localScale.y > 0)
                            {
                                climbSides.SetActive(true);
                            }
                            if (moveRange > 0)
                            {
                                if (glueScript.listEnemy.Count > 0)
                                {
                                    // Walks listEnemy from the end, so the loop stays valid if an
                                    // entry leaves the list while it runs. Null entries are
                                    // skipped.
                                    for (int i = glueScript.listEnemy.Count - 1; i >= 0; i--)
                                    {
                                        if (glueScript.listEnemy[i] != null)
                                        {
                                            if (killOnEnd)
                                            {
                                                glueScript.listEnemy[i].Destroy(false, false);
                                            }
                                            else
                                            {
                                                glueScript.listEnemy[i].rBody.AddForce(moveBackForce, ForceMode2D.Impulse);
                                            }
                                        }
                                    }
                                }

                                if (glueScript.playerOnGlue)
                                {
                                    if (killOnEnd)
                                    {
                                        sceneScript.pScript.Destroy();
                                    }
                                    else
                                    {
                                        sceneScript.pScript.rBody.AddForce(moveBackForce, ForceMode2D.Impulse);
                                    }
                                }

                            }
                        }
                        else
                        {
                            climbSidesHorizontal.SetActive(true);
                        }
                    }

                    if (stopAfterActiveMovement)
                    {
                        // Leaves the platform extended; the exit code after the loop turns off the
                        // wall trigger and the kill zone.
                        break;
                    }

                    // Mechanism wait before moving back
                    yield return new WaitForSeconds(waitBeforeMoveBack);
                }
                else
                {
                    // Example: crushSpeed 20 with fixedDeltaTime 0.02 moves 0.4 units this step.
                    // MoveTowards never overshoots, so the end check is met on a later step.
                    float speed = crushSpeed * Time.fixedDeltaTime;
                    if (!horizontal)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(basePos.x, basePos.y + moveRange, basePos.z), speed);
                        AdjustBoxColliderPosY();
                    }
                    else
                    {
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(basePos.x + moveRange, basePos.y, basePos.z), speed);
                        AdjustBoxColliderPosY();
                    }
                }
            }
            #endregion
            #region Move Back
            if (onMoveBack)
            {
                if (horizontal)
                {
                    // While retracting horizontally, the horizontal climb sides are hidden as the
                    // platform passes between 0.9 and 1.1 units from basePos on the moveRange
                    // side.
                    if ((moveRange > 0 && transform.position.x <= basePos.x + 1.1f && transform.position.x >= basePos.x + 0.9f)
                        || (moveRange < 0 && transform.position.x <= basePos.x - 0.9f && transform.position.x >= basePos.x - 1.1f))
                    {
                        if (climbSidesHorizontal.activeInHierarchy)
                            climbSidesHorizontal.SetActive(false);
                    }
                }

                // Check whether platform went to basePos(fully moved back)
                if ((!horizontal && ((moveRange > 0 && transform.position.y <= basePos.y + .01f) || (moveRange < 0 && transform.position.y >= basePos.y - .01f)))
                    || (horizontal && ((moveRange > 0 && transform.position.x <= basePos.x + .01f) || (moveRange < 0 && transform.position.x >= basePos.x - .01f))))
                {
                    // At basePos, with any stop flag set and at least one step done, the loop ends
                    // here without arming another crush.
                    if (loopCount > 0 && (stopAfterActiveMovement || closeMovement || workOnlyOnce))
                    {
                        break;
                    }

                    onMoveBack = false;
                    onCrush = true;
                    if (disableCollOnMovedBack)
                    {
                        // The collider stays off through the wind-up waits and is re-enabled just
                        // before the crush starts moving.
                        bColl.enabled = false;
                    }

                    // Mechanism wait before crushing
                    float waitTime = waitBeforeCrush - shakeAnimTime;
                    if (waitTime > 0)
                    {
                        yield return new WaitForSeconds(waitTime);
                    }

                    if (shakeAnimTime > 0.1f)
                    {
                        shake.ShakeIt(shakeAnimTime - 0.1f, shake.shakeAmountFix, Vector2.zero);
                        yield return new WaitForSeconds(shakeAnimTime);
                    }

                    if (moveRange > 0)
                    {
                        if (!horizontal)
                        {
                            climbSides.SetActive(false);
                        }
                        else
                        {
                            climbSidesHorizontal.SetActive(false);
                        }
                    }

                    // The kill zone is armed only after the waits, so it is off during the
                    // wind-up.
                    killzone.gameObject.SetActive(true);
                    if (disableCollOnMovedBack)
                    {
                        bColl.enabled = true;
                    }
                    sceneScript.soundScript.Play_PlatformCrush_ToCrush(transform.position);
                }
                else
                {
                    // MoveTowards heads straight back to basePos along whichever axis the platform
                    // travelled.
                    float speed = moveBackSpeed * Time.fixedDeltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, basePos, speed);
                    if (!horizontal)
                    {
                        AdjustBoxColliderPosY();
                    }
                    else
                    {
                        AdjustBoxColliderPosY();
                    }
                }
            }
            #endregion
            #region Close Mechanism
            // Runs after both phases on each step. Once a crush is armed or moving, a set
            // closeMovement ends the loop where the platform stands, with the kill zone off.
            if (closeMovement && onCrush)
            {
                onCrush = false;
                killzone.gameObject.SetActive(false);
                break;
            }
            #endregion

            // Recorded last, so the next step's collider adjustment sees only that step's
            // movement.
            lastFramePos = transform.position;

            yield return new WaitForFixedUpdate();
        }

        WallTrigger_SetActive(false);
        killzone.gameObject.SetActive(false);
        // Clearing the handle lets StartMovement launch a new loop.
        coroutine_movement = null;
    }

    void AdjustBoxColliderPosX()
    {
        float xDif = transform.position.x - lastFramePos.x;

        bColl.size = new Vector2(bColl.size.x - xDif, bColl.size.y);
        bColl.offset = new Vector2(bColl.offset.x + xDif * .5f, bColl.offset.y);
    }

    /// <summary>
    /// Applies the world y change since lastFramePos directly to the local size and offset.
    /// Example: a 0.4 rise reduces size.y by 0.4 and raises offset.y by 0.2; a 0.4 drop does the
    /// reverse.
    /// </summary>
    void AdjustBoxColliderPosY()
    {
        float yDif = transform.position.y - lastFramePos.y;

        bColl.size = new Vector2(bColl.size.x, bColl.size.y - yDif);
        bColl.offset = new Vector2(bColl.offset.x, bColl.offset.y + yDif * .5f);
    }

    void WallTrigger_SetActive(bool state)
    {
        // An unassigned wallTrigger is ignored.
        if (wallTrigger == null) return;

        wallTrigger.SetActive(state);
    }
}
