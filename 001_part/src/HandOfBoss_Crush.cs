using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slams along one axis from the spot where it was enabled and repeats the slam consecutiveCrushes
/// times, with the later slams covering a shorter distance. It then retreats, closes its portal and
/// deactivates. The trigger collider hurts players and enemies only on fixed steps where the hand
/// is moving toward its target.
/// </summary>
public class HandOfBoss_Crush : MonoBehaviour
{
    [Header("Detail")]
    [SerializeField][Range(-50, 50)] float moveRange;
    [SerializeField][Range(0, 100)] float crushSpeed;
    [SerializeField][Range(0, 20)] float moveBackSpeed;
    [SerializeField][Range(1, 10)] int consecutiveCrushes;
    /// <summary>
    /// Share of moveRange that follow-up slams travel; the rest of the range shifts their starting
    /// point toward the target.
    /// </summary>
    [SerializeField][Range(0, 100)] float rangePercentageDecreaseOnConsecutive;
    /// <summary>
    /// Handed to the parent controller in OnDisable as the delay before this hand is replaced.
    /// </summary>
    public float spawnCooldown;
    [SerializeField] bool useExplodes;
    /// <summary>
    /// onMoveBack starts true. If onCrush is false when the loop first runs, the return check
    /// passes at the base and switches to crushing after waitBeforeCrush_Consecutive.
    /// </summary>
    bool onMoveBack = true, electricHit;
    /// <summary>
    /// While true, the loop steps the hand toward its target. On arrival it clears this flag and
    /// sets onMoveBack in the same pass, so the return phase begins at once.
    /// </summary>
    [HideInInspector] public bool onCrush;
    /// <summary>
    /// Reset to false at the top of every loop pass and set true only when a step toward the target
    /// is taken. Contacts during waits or the return phase therefore deal no damage.
    /// </summary>
    bool crushing;
    [Header("Health")]
    [SerializeField] float healthMax;
    /// <summary>
    /// Reduced by healthDecreaseOnHit in TakeDamage and clamped at zero.
    /// </summary>
    [SerializeField] float healthCur;
    [SerializeField][Range(0, 50)] float healthDecreaseOnHit;
    [SerializeField][Range(0, 1000)] float damage;
    [Tooltip("Index of last spawned platform in a list.")]
    public int lastPlatformIndex = -1;
    [HideInInspector] public GameObject targetPlatform;
    /// <summary>
    /// Objects already damaged by the current slam, so each one is hit at most once per slam.
    /// Cleared at cycle start, when the collider is enabled, and before every follow-up slam.
    /// </summary>
    List<GameObject> listHitsOnThisCrush = new List<GameObject>();
    /// <summary>
    /// horizontal is fixed by the rotation check in SetInitials. damageTaken is reset on every
    /// enable, so TakeDamage counts one hit per activation.
    /// </summary>
    bool horizontal, damageTaken;
    Vector3 portalRotation = new Vector3(0, 0, 90);
    [Header("Timing")]
    [Range(0, 10)] public float waitBeforeCrush_First;
    [SerializeField][Range(0, 10)] float waitBeforeCrush_Consecutive;
    [SerializeField][Range(0, 10)] float waitBeforeMoveBack_Consecutive;
    [Range(0, 10)] public float waitBeforeMoveBack_Final;
    [Header("Shake")]
    [SerializeField][Range(0, 1)] float shakeDuration;
    [SerializeField][Range(0, 1)] float shakeAmount;
    [Header("Component")]
    [SerializeField] BreakFromParent spriteMask;
    [SerializeField] EffectCreator effectCreator;
    [SerializeField] Animator anim;
    Animator portalAnim;
    [SerializeField] Vector2 portalPos;
    [SerializeField] List<Explode> listExplodeObjs;
    [Header("Parent")]
    [SerializeField] HandOfBoss_Controller parentContoller;
    /// <summary>
    /// basePos is captured on each enable, so every cycle starts from and finally returns to
    /// wherever the object sat when activated.
    /// </summary>
    Vector3 basePos, lastFramePos;
    /// <summary>
    /// Collider shape as authored, captured once and restored on every enable.
    /// </summary>
    Vector2 bColl_defaultOffset, bColl_defaultSize;
    /// <summary>
    /// Non-null while a slam cycle runs. OnTriggerEnter2D ignores contacts when it is null, and
    /// OnEnable starts a cycle only if it is null.
    /// </summary>
    Coroutine coroutine_movement;
    BoxCollider2D bColl;
    [HideInInspector] public HandOfBoss_Controller controller;
    SceneController sceneController;
    private void Awake()
    {
        SetInitials();
    }
    void SetInitials()
    {
        // The null check makes this run once per instance, since both Awake and OnEnable call it.
        if (sceneController != null) { return; }
        //
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();
        //
        bColl = GetComponent<BoxCollider2D>();
        bColl_defaultOffset = bColl.offset; bColl_defaultSize = bColl.size;
        //
        if ((transform.eulerAngles.z > 80f && transform.eulerAngles.z < 100f) || (transform.eulerAngles.z > 260f && transform.eulerAngles.z < 280f))
        {
            // Angles between 80 and 100 or between 260 and 280 degrees switch the slam axis to x.
            // For example z = 90 gives horizontal, while z = 0 or 180 keeps y.
            horizontal = true;
        }
    }
    private void OnEnable()
    {
        // After the one-time setup, an enable during a scene transition returns early: no base is
        // recorded, no portal opens and no cycle starts.
        SetInitials();
        //
        if (sceneController.onSceneTransition) { return; }
        //
        #region Set details
        basePos = transform.position;
        lastFramePos = basePos;
        // Undoes any collider changes from a previous activation.
        bColl.offset = bColl_defaultOffset; bColl.size = bColl_defaultSize;
        #endregion
        //
        sceneController.SetInitials();
        // portalAnim and the portal-on sound are only set up when the pool returns an object.
        GameObject portalObj = sceneController.objectPool.GetObj_Effect(EffectType.PortalHand, 1, transform.position.x + portalPos.x, transform.position.y + portalPos.y, 0.01f, portalRotation, 1);
        if (portalObj != null) 
        {
            portalAnim = portalObj.GetComponent<Animator>();
            portalAnim.SetBool("close_only_trigger", true);
            sceneController.soundScript.Play_HandOfBoss_PortalOn(portalObj.transform.position);
        }
        //
        damageTaken = false;
        electricHit = false;
        //
        #region Start movement coroutine
        if (coroutine_movement == null)
        {
            // Stored so that TakeDamage and Coroutine_InstantMoveBack can stop it and trigger
            // handling can tell whether it runs.
            coroutine_movement = StartCoroutine(MovementCoroutine());
        }
        #endregion
    }
    /// <summary>
    /// Turns the collider off first so the exit deals no damage. It then waits before deactivating,
    /// so the triggers set here act while the object is still active.
    /// </summary>
    IEnumerator DisableObj_Delayed()
    {
        ColliderToggle(false);
        //
        portalAnim.SetTrigger("close");
        anim.SetTrigger("exit");
        sceneController.soundScript.Play_HandOfBoss_PortalOff(portalAnim.transform.position);
        //
        yield return new WaitForSeconds(0.51f);
        DisableObj();
    }
    /// <summary>
    /// Same as the delayed path but with no exit trigger and no wait.
    /// </summary>
    void DisableObj_Instant()
    {
        ColliderToggle(false);
        //
        portalAnim.SetTrigger("close");
        sceneController.soundScript.Play_HandOfBoss_PortalOff(portalAnim.transform.position);
        //
        DisableObj();
    }
    /// <summary>
    /// The parent updates its details first. SetActive(false) then fires OnDisable, which asks the
    /// parent to replace this hand after spawnCooldown.
    /// </summary>
    void DisableObj()
    {
        parentContoller?.SetDetailsAccordingToHealth(this);
        //
        if (spriteMask != null)
        {
            spriteMask.GetBackToParent();
        }
        //
        gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        // Without a parent controller, no replacement is scheduled.
        if (parentContoller == null) { return; }
        //
        parentContoller.ReplaceHandOfBoss_Crush(this, spawnCooldown);
    }
    /// <summary>
    /// Runs one full cycle on fixed steps. The crush phase moves toward tmp_basePos plus
    /// tmpMoveRange at crushSpeed units per second, and the return phase moves back to tmp_basePos
    /// at moveBackSpeed. Each arrival at the target counts one crush. Once crushCount reaches
    /// consecutiveCrushes, the hand returns to basePos, the loop ends and the delayed disable runs.
    /// </summary>
    IEnumerator MovementCoroutine()
    {
        yield return new WaitForSeconds(waitBeforeCrush_First);
        //
        listHitsOnThisCrush.Clear();
        // With consecutiveCrushes = 3, arrivals 1 and 2 take the consecutive branch and arrival 3
        // takes the final one. A value of 1 makes the first slam final.
        int crushCount = 0;
        //
        float tmpMoveRange = moveRange;
        // Working copies that follow-up slams shift, while basePos and moveRange stay as set.
        Vector3 tmp_basePos = basePos;
        //
        #region Start crush
        ColliderToggle(true);
        sceneController.soundScript.Play_HandOfBoss_ToCrush(transform.position);
        //
        if (onCrush)
        {
            anim.SetBool("onCrush", true);
        }
        #endregion
        //
        while (true)
        {
            crushing = false;
            //
            if (onCrush)
            {
                // Arrival is judged within 0.01 units of the target, with the comparison direction
                // chosen by the sign of tmpMoveRange.
                if ((!horizontal && tmpMoveRange > 0f && transform.position.y >= (tmp_basePos.y + tmpMoveRange) - 0.01f) ||
                    (tmpMoveRange < 0f && transform.position.y <= (tmp_basePos.y + tmpMoveRange) + 0.01f) ||
                    (horizontal && tmpMoveRange > 0f && transform.position.x >= (tmp_basePos.x + tmpMoveRange) - 0.01f) ||
                    (tmpMoveRange < 0f && transform.position.x <= (tmp_basePos.x + tmpMoveRange) + 0.01f))
                {
                    // Leaving the crush phase here means crushing stays false through the waits
                    // below, so contacts there cause no damage.
                    onCrush = false;
                    onMoveBack = true;
                    //
                    #region Effects
                    //
                    effectCreator?.CreateEffects();
                    //
                    if (useExplodes)
                    {
                        foreach (Explode explodeObj in listExplodeObjs)
                        {
                            explodeObj.ExplodeBegin();
                            explodeObj.ExplodeEnd_WithDelay();
                        }
                    }
                    #endregion
                    //
                    if (Vector2.Distance(transform.position, sceneController.cam.transform.position) <= 25f)
                    {
                        // Shake applies only within 25 units of the camera, measured in 2D.
                        sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount, Vector2.down);
                    }
                    //
                    sceneController.soundScript.Play_HandOfBoss_Crush(transform.position);
                    //
                    #region Check if consecutive
                    crushCount++;
                    //
                    if (crushCount < consecutiveCrushes)
                    {
                        // consecutive
                        if (basePos == tmp_basePos)
                        {
                            // For follow-up crushes the base moves toward the target, so later
                            // slams cover only the given percentage of the range. With range -10
                            // and 30%, the base moves 7 toward the target and the travel is -3.
                            tmp_basePos = basePos + (horizontal ? Vector3.right : Vector3.up) * (moveRange - (moveRange * rangePercentageDecreaseOnConsecutive / 100f));
                            // The guard above is true only before the first shift, so the
                            // shortened base and range are computed once and reused rather than
                            // compounded. At 100% the shift is zero and every slam covers the full
                            // range.
                            tmpMoveRange = moveRange * rangePercentageDecreaseOnConsecutive / 100f;
                        }
                        //
                        yield return new WaitForSeconds(waitBeforeMoveBack_Consecutive);
                    }
                    else
                    {
                        // not consecutive
                        tmp_basePos = basePos;
                        // Restoring the full base and range makes the return phase carry the hand
                        // all the way back to basePos.
                        tmpMoveRange = moveRange;
                        //
                        yield return new WaitForSeconds(waitBeforeMoveBack_Final);
                    }
                    #endregion
                    //
                    anim.SetBool("onCrush", false);
                }
                else
                {
                    // The step is crushSpeed times fixedDeltaTime. For example, 50 times 0.02
                    // gives 1 unit per step, so a range of -10 takes 10 steps, and MoveTowards
                    // never overshoots.
                    crushing = true;
                    //
                    float step = crushSpeed * Time.fixedDeltaTime;
                    //
                    if (!horizontal)
                    {
                        // Only the slam-axis coordinate changes, because tmp_basePos differs from
                        // basePos only along that axis and z is kept from basePos.
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(tmp_basePos.x, tmp_basePos.y + tmpMoveRange, basePos.z), step);
                        AdjustBoxColliderPosY();
                    }
                    else
                    {
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(tmp_basePos.x + tmpMoveRange, tmp_basePos.y, basePos.z), step);
                        AdjustBoxColliderPosY();
                    }
                }
            }
            //
            if (onMoveBack)
            {
                // Return arrival is judged within 0.01 units of tmp_basePos, on the side opposite
                // the slam direction.
                if ((!horizontal && ((tmpMoveRange > 0f && transform.position.y <= tmp_basePos.y + 0.01f) || (tmpMoveRange < 0f && transform.position.y >= tmp_basePos.y - 0.01f)))
                    ||
                    (horizontal && ((tmpMoveRange > 0f && transform.position.x <= tmp_basePos.x + 0.01f) || (tmpMoveRange < 0f && transform.position.x >= tmp_basePos.x - 0.01f))))
                {
                    // crushCount already counts the slam just finished, so after the last one
                    // reaching the base ends the loop.
                    onMoveBack = false;
                    onCrush = true;
                    //
                    anim.SetBool("onCrush", true);
                    //
                    if (crushCount < consecutiveCrushes)
                    {
                        // consecutive
                        yield return new WaitForSeconds(waitBeforeCrush_Consecutive);
                        // Clearing after the wait lets the next slam hit the same player or enemy
                        // again.
                        listHitsOnThisCrush.Clear();
                    }
                    else
                    {
                        // not consecutive
                        lastFramePos = transform.position;
                        break;
                    }
                }
                else
                {
                    float step = moveBackSpeed * Time.fixedDeltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, tmp_basePos, step);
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
            //
            lastFramePos = transform.position;
            // Yielding per physics tick matches the fixedDeltaTime used for each step.
            yield return new WaitForFixedUpdate();
        }
        //
        coroutine_movement = null;
        // The handle is cleared before this call, so trigger contacts are ignored during the exit.
        StartCoroutine(DisableObj_Delayed());
    }
    /// <summary>
    /// Used after an electrified hit. It stops the slam cycle, pauses 0.1 seconds, then retreats to
    /// the original basePos at moveBackSpeed and runs the delayed disable.
    /// </summary>
    IEnumerator Coroutine_InstantMoveBack()
    {
        #region Stop previous coroutine
        // With the handle null, OnTriggerEnter2D ignores contacts for the whole retreat. This
        // coroutine is not stored in the handle.
        if (coroutine_movement != null)
        {
            StopCoroutine(coroutine_movement);
            coroutine_movement = null;
        }
        #endregion
        //
        yield return new WaitForSeconds(0.1f);
        //
        while (true)
        {
            // Uses the full moveRange and basePos rather than the shortened working copies, so the
            // hand returns to its true start from any slam.
            if ((!horizontal && ((moveRange > 0f && transform.position.y <= basePos.y + 0.01f) || (moveRange < 0f && transform.position.y >= basePos.y - 0.01f)))
                ||
                (horizontal && ((moveRange > 0f && transform.position.x <= basePos.x + 0.01f) || (moveRange < 0f && transform.position.x >= basePos.x - 0.01f))))
            {
                lastFramePos = transform.position;
                break;
            }
            else
            {
                float step = moveBackSpeed * Time.fixedDeltaTime;
                transform.position = Vector3.MoveTowards(transform.position, basePos, step);
                if (!horizontal)
                {
                    AdjustBoxColliderPosY();
                }
                else
                {
                    AdjustBoxColliderPosY();
                }
            }
            //
            lastFramePos = transform.position;
            yield return new WaitForFixedUpdate();
        }
        //
        StartCoroutine(DisableObj_Delayed());
    }
    /// <summary>
    /// Enabling the collider also clears the hit list, so a new cycle starts with no remembered
    /// targets.
    /// </summary>
    void ColliderToggle(bool state)
    {
        bColl.enabled = state;
        //
        if (state)
        {
            listHitsOnThisCrush.Clear();
        }
    }
    void AdjustBoxColliderPosX()
    {
    }
    void AdjustBoxColliderPosY()
    {
    }
    public void Set_SpawnCooldown(float newCooldown)
    {
        spawnCooldown = newCooldown;
    }
    /// <summary>
    /// Only the first call per activation counts. With instantAnim the cycle stops and the hand
    /// vanishes at once. Otherwise it shakes, plays the hit animation and retreats first.
    /// </summary>
    public void TakeDamage(bool instantAnim = true)
    {
        if (damageTaken) { return; }
        damageTaken = true;
        //
        if (instantAnim)
        {
            #region Disable
            if (coroutine_movement != null)
            {
                StopCoroutine(coroutine_movement);
                coroutine_movement = null;
            }
            //
            DisableObj_Instant();
            #endregion
        }
        else
        {
            #region Move back
            // Twice as long and four times as strong as the slam shake.
            sceneController.camShakeScript.ShakeIt(shakeDuration * 2f, shakeAmount * 4f, Vector2.zero);
            StartCoroutine(Coroutine_InstantMoveBack());
            //
            anim.SetTrigger("hit");
            #endregion
        }
        //
        // decrease parent's health
        //
        if (healthDecreaseOnHit <= 0f) { return; }
        //
        if (parentContoller != null && parentContoller.healthMax > 0f)
        {
            // Skipped when healthDecreaseOnHit is zero or less, or when the parent has no positive
            // healthMax.
            parentContoller.HealthDecrease(healthDecreaseOnHit);
        }
        //
        // decrease own health
        //
        if (healthMax <= 0) { return; }
        //
        healthCur -= healthDecreaseOnHit;
        // Own health is only touched when healthMax is above zero, and it never drops below zero.
        if (healthCur <= 0f)
        {
            healthCur = 0f;
        }
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Contacts count only while a slam cycle is running, whatever the phase.
        if (coroutine_movement == null)
        {
            return;
        }
        //
        if (coll.gameObject.layer == 15) // StaticCollider
        {
            // Static colliders need the Wall tag; their name then decides the reaction.
            if (!coll.gameObject.CompareTag("Wall")) { return; }
            //
            if (coll.gameObject.name.Contains("Pressure"))
            {
                // A plate is pressed only when it is neither moving back nor already pressed, and
                // this does not depend on the crushing flag.
                PressurePlatform scPressurePlatform = coll.GetComponent<PressurePlatform>();
                //
                if (scPressurePlatform == null) { return; }
                if (scPressurePlatform.onMoveBack == true) { return; }
                if (scPressurePlatform.pressed == true) { return; }
                scPressurePlatform.Press(true);
            }
            else if (coll.gameObject.name.Length >= 14 && coll.gameObject.name.Substring(0, 14) == "ElectrifiedObj")
            {
                // The length check above keeps Substring from throwing on names shorter than the
                // prefix.
                ElectrifiedObj electrifiedObj = coll.GetComponent<ElectrifiedObj>();
                if (electrifiedObj == null) { return; }
                //
                electricHit = true;
                //
                if (lastPlatformIndex >= 0)
                {
                    controller.ElectricOff(lastPlatformIndex);
                }
                // Passing false makes the hand retreat with the hit animation instead of
                // vanishing.
                TakeDamage(false);
                //
                sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, transform.position.x - 0.75f, transform.position.y, -5.9f);
                // Four hit effects are placed at x offsets of plus and minus 0.75, at the hand's y
                // and 3 units above.
                sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, transform.position.x + 0.75f, transform.position.y, -5.9f);
                sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, transform.position.x - 0.75f, transform.position.y + 3f, -5.9f);
                sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, transform.position.x + 0.75f, transform.position.y + 3f, -5.9f);
                sceneController.soundScript.Play_EnemyDamaged_Electric(transform.position);
            }
        }
        else if (coll.gameObject.layer == (int)LayerList.playerLayer) // Player
        {
            // Players are damaged only during an active step toward the target, and only once per
            // slam.
            if (!crushing) { return; }
            //
            if (listHitsOnThisCrush.Contains(coll.gameObject)) { return; }
            if (!coll.gameObject.CompareTag("Player")) { return; }
            // The player is recorded before the trampoline check, so being in the portal
            // trampoline at first contact spares them for the rest of this slam.
            listHitsOnThisCrush.Add(coll.gameObject);
            //
            if (sceneController.pScript.inPortalTrampoline) { return; }
            //
            sceneController.pScript.Damage(damage, DamageType.Default);
            sceneController.pScript.HitMelee(gameObject, damage, true, true);
        }
        else if (coll.gameObject.layer == (int)LayerList.enemyLayer) // Enemy
        {
            // Enemies follow the same once-per-slam rule, but they are recorded only after passing
            // every check.
            if (!crushing) { return; }
            //
            if (listHitsOnThisCrush.Contains(coll.gameObject)) { return; }
            if (!coll.gameObject.CompareTag("Enemy")) { return; }
            //
            Enemy enemyScript = coll.GetComponent<Enemy>();
            if (enemyScript == null) { return; }
            // Immune enemies are not recorded, so a later contact in the same slam is checked
            // again.
            if (enemyScript.immuneToDamage) { return; }
            //
            listHitsOnThisCrush.Add(coll.gameObject);
            //
            enemyScript.TakeDamage(damage);
            //
            int direction = 1;
            // Knockback points left when the enemy is left of the hand and right otherwise,
            // including at equal x.
            if (enemyScript.transform.position.x < transform.position.x) { direction = -1; }
            enemyScript.PlayerHit(direction, damage, Vector2.one, AttackType.Melee);
        } 
    }
}
