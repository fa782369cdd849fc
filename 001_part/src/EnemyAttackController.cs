/*
 * Picks and runs one enemy's attacks against the player. InAttackRange_Front walks
 * listAttackDetail in list order and returns the first usable entry whose reach contains the
 * player's x/y distance, storing it in activeComboDetailOnHold. DetermineAttackMove gates on enemy
 * state, turns the enemy toward the player, and calls SetAttack, which resolves the combo step,
 * rolls a preparation time scaled by poison and difficulty, and starts one melee, ranged or
 * explode coroutine. coroutine_attack and coroutine_attackRecover double as busy flags, while
 * attackActive marks the swing itself until DisableAttack clears it. comboIndex, comboActive and a
 * realtime timer track progress through an entry's comboList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttackController : MonoBehaviour
{
    /// <summary>
    /// The step actually being executed; damage, blockability, stun immunity and cooldown are read
    /// from it.
    /// </summary>
    [HideInInspector] public EnemyAttackDetail activeAttackDetail;
    /// <summary>
    /// The top-level entry whose comboList is being walked; comboIndex indexes into its list.
    /// </summary>
    [HideInInspector] public EnemyAttackDetail activeComboDetail;
    /// <summary>
    /// Written by InAttackRange_Front and Melee_CinematicAttack; SetAttack consumes it, so a range
    /// check must run before an attack is set.
    /// </summary>
    private EnemyAttackDetail activeComboDetailOnHold;

    [SubjectNerd.Utilities.Reorderable]
    public List<EnemyAttackDetail> listAttackDetail = new List<EnemyAttackDetail>();

    /// <summary>
    /// -1 means no step has run yet; IsAttackOnComboStage treats it as "not in a combo".
    /// </summary>
    [HideInInspector] public int comboIndex = -1;
    /// <summary>
    /// True while the window for the next combo step is open; set by SetComboCooldown, cleared by
    /// Coroutine_Combo or ResetComboCooldown.
    /// </summary>
    [HideInInspector] public bool comboActive = false;
    public bool canAttack = false;

    private List<string> listAttackID = new List<string>();

    [Header("Timing")]
    [SerializeField, Range(0f, 1f)] private float waitBeforeFlipAfterAttackTime;

    //Attack
    [HideInInspector] public bool attackActive = false;
    [HideInInspector] public bool jumpAttackActive = false;

    /// <summary>
    /// A non-null handle means that coroutine is running; each coroutine nulls its own handle when
    /// it ends, and the stop methods null it when stopping it.
    /// </summary>
    [HideInInspector] public Coroutine coroutine_attack = null;
    [HideInInspector] public Coroutine coroutine_combo = null;
    [HideInInspector] public Coroutine coroutine_attackRecover = null;

    private Enemy eScript;
    /// <summary>
    /// Duplicate IDs are skipped, so each ID, whether top-level or combo step, appears once in
    /// listAttackID.
    /// </summary>
    void Awake()
    {
        SetInitials();

        //Generate ID List
        foreach (var detail in listAttackDetail)
        {
            if (!listAttackID.Contains(detail.attackID))
                listAttackID.Add(detail.attackID);

            foreach(var comboAttackDetail in detail.comboList)
                if (!listAttackID.Contains(comboAttackDetail.attackID))
                    listAttackID.Add(comboAttackDetail.attackID);
        }
    }

    void SetInitials()
    {
        // Lazy cache, so DisableAttack can call it safely even if it runs before Awake.
        if (eScript != null)
            return;

        eScript = GetComponent<Enemy>();
    }

    /// <summary>
    /// The reach is rerolled every time the object is enabled; the periodic reroll only starts if
    /// the player is already known at that moment.
    /// </summary>
    private void OnEnable()
    {
        UpdateAttackRange();

        if (eScript.player != null)
            StartCoroutine(UpdateExtraSlow(5f)); //only if player detected. To prevent any chance of error
    }

    /// <summary>
    /// Never exits on its own; it rerolls reaches every `time` seconds of scaled time for as long
    /// as the coroutine lives.
    /// </summary>
    private IEnumerator UpdateExtraSlow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);

            UpdateAttackRange();
        }
    }

    /// <summary>
    /// Each entry gets a fresh reach drawn from its attackRange, e.g. (2, 4) can give 3.1, so the
    /// distance that triggers an attack varies between rolls.
    /// </summary>
    void UpdateAttackRange()
    {
        for (int i = 0; i < listAttackDetail.Count; i++)
            listAttackDetail[i].attackRangeCur = Random.Range(listAttackDetail[i].attackRange.x, listAttackDetail[i].attackRange.y);
    }

    public EnemyAttackDetail GetActiveAttackDetail()
    {
        return activeAttackDetail;
    }

    public int GetActiveMeleeDamage()
    {
        return activeAttackDetail.meleeDamage;
    }

    public bool IsActiveMeleeBlockable()
    {
        return activeAttackDetail.blockableMelee;
    }

    /// <summary>
    /// Outside an active swing, stun immunity never applies, whatever the detail says.
    /// </summary>
    public bool IsAttackImmuneToStun()
    {
        if (!attackActive)
            return false;

        return GetActiveAttackDetail().immuneToStun;
    }

    /// <summary>
    /// Searches top-level entries only and returns the first match, or null; combo step IDs resolve
    /// only if they also exist as top-level entries.
    /// </summary>
    public EnemyAttackDetail GetAttackDetailFromID(string attackID)
    {
        foreach (var detail in listAttackDetail)
            if (detail.attackID == attackID)
                return detail;

        return null;
    }

    /// <summary>
    /// Callers must ensure comboIndex is inside the list; SetComboCooldown checks this with
    /// IsAttackOnComboStage first.
    /// </summary>
    public float GetActiveComboTime()
    {
        return activeComboDetail.comboList[comboIndex].comboCooldownTime;
    }

    /// <summary>
    /// Scalar version of the range check: the same filters as InAttackRange_Front, but it tests
    /// distance on either side and stores nothing.
    /// </summary>
    public bool InAttackRange(float playerDistance)
    {
        var customAttackID = GetAttackIdOfNextComboAttack();

        foreach (var attackDetail in listAttackDetail)
        {
            if (attackDetail.disable)
                continue;

            // When a combo step is pending, only that entry is considered at all.
            if (!string.IsNullOrEmpty(customAttackID) && attackDetail.attackID != customAttackID) //this logic needs to run first to be definitive
                continue;

            // With no pending step, follow-up entries are skipped, so they can only start as part
            // of a combo.
            if (attackDetail.isComboFollowUp && attackDetail.attackID != customAttackID) //so normal attacks do not interrupt combo on progress
                continue;

            // A pending combo step ignores cooldown.
            if (attackDetail.InCooldown() && string.IsNullOrEmpty(customAttackID)) //Combo system takes control over cooldown
                continue;

            // && binds tighter than ||, giving two windows mirrored around zero. With min 1 and
            // reach 3, both -2 and 2 pass, while 0.5 and 3.5 fail.
            if (playerDistance > -attackDetail.attackRangeCur && playerDistance < -attackDetail.attackMinRange || playerDistance < attackDetail.attackRangeCur && playerDistance > attackDetail.attackMinRange)
                return true;

            //if its the next combo attack and its cant attack on range, its not gonna miss that window by doing another attack
            else if (attackDetail.attackID == customAttackID)
                return false;
        }

        return false;
    }

    /// <summary>
    /// Returns true for the first usable entry in priority order. A non-empty customAttackID forces
    /// that ID and skips the distance test entirely.
    /// </summary>
    public bool InAttackRange_Front(Vector2 playerDistance, string customAttackID = "")
    {
        //comboAttackID is used when the enemy is in a combo and the it will be checked first.
        string attackID = customAttackID;
        // With no forced ID, a pending combo step takes its place.
        if (string.IsNullOrEmpty(attackID))
            attackID = GetAttackIdOfNextComboAttack();

        //I need the go the whole parameters in order of priority and find the first available attack that is in range
        foreach (var attackDetail in listAttackDetail)
        {
            if (attackDetail.disable)
                continue;

            if (!string.IsNullOrEmpty(attackID) && attackDetail.attackID != attackID) //this logic needs to run first to be definitive
                continue;

            if (attackDetail.isComboFollowUp && attackDetail.attackID != attackID) //so normal attacks do not interrupt combo on progress
                continue;

            if (attackDetail.InCooldown() && string.IsNullOrEmpty(attackID)) //Combo system takes control over cooldown
                continue;

            // Needs x strictly between attackMinRange and attackRangeCur and y strictly inside
            // attackRangeY. With min 0.5, reach 2.5 and Y (-1, 1), (1.8, 0.2) passes and (1.8,
            // 1.5) fails.
            if (playerDistance.x > attackDetail.attackMinRange && playerDistance.x < attackDetail.attackRangeCur && playerDistance.y > attackDetail.attackRangeY.x && playerDistance.y < attackDetail.attackRangeY.y || !string.IsNullOrEmpty(customAttackID))
            {
                // SetAttack and SetAttackCombo read this entry afterwards.
                activeComboDetailOnHold = attackDetail;
                return true;
            }


            //if its the next combo attack and its cant attack on range, its not gonna miss that window by doing another attack
            else if (attackDetail.attackID == attackID)
                return false;
        }

        return false;
    }

    public bool IsAnyAttackActive()
    {
        // Idle only when no swing, no attack coroutine, no recovery and no hit reaction are
        // active.
        if (!attackActive && coroutine_attack == null && coroutine_attackRecover == null && eScript.beingHit == false)
            return false;

        return true;
    }

    /// <summary>
    /// Same test, but a running recovery does not count as busy.
    /// </summary>
    public bool IsAnyAttackActiveWithoutRecover()
    {
        if (!attackActive && coroutine_attack == null && eScript.beingHit == false)
            return false;

        return true;
    }

    /// <summary>
    /// Ignores the hit reaction but counts a cancelled attack as busy; SetAttack and
    /// DetermineAttackMove use this one.
    /// </summary>
    public bool IsAnyAttackActiveWithoutBeingHit()
    {
        if (!attackActive && !eScript.attackCancelled && coroutine_attack == null && coroutine_attackRecover == null)
            return false;

        return true;
    }

    /// <summary>
    /// Only the swing flag and the attack coroutine count here.
    /// </summary>
    public bool IsAnyAttackActiveWithoutRecover_BeingHit()
    {
        if (!attackActive && coroutine_attack == null)
            return false;

        return true;
    }

    public void ChangeCanAttack(bool state)
    {
        canAttack = state;
    }

    //Used for manual attack control
    public void AttackActive_SetManually(bool state)
    {
        attackActive = state;
    }

    /// <summary>
    /// Main per-call entry point. eScript.player must be set, because its position is read below.
    /// </summary>
    public void DetermineAttackMove(string customAttackID = "", float customPreparationTime = -1f)
    {
        // Any attack, recovery, stun, dodge or awareness move makes repeated calls do nothing.
        if (attackActive || eScript.stunActive || eScript.dodgeMove || eScript.Get_AwarenessMovementActive() || coroutine_attack != null || coroutine_attackRecover != null)
            return;

        Vector2 distance = new Vector2(HelperFunctions.GetDistance(eScript.player.transform.position.x, transform.position.x), HelperFunctions.GetDistance(eScript.player.transform.position.y, transform.position.y));

        //Attack if player is in close range
        if (InAttackRange_Front(distance, customAttackID))
        {
            //Flips if not attacking
            if (!eScript.flipping)
            {
                // When the enemy is not facing the player, it flips first; the attack can happen
                // on a later call.
                if (eScript.IsFacingThePlayer())
                {
                    if (canAttack && !IsAnyAttackActiveWithoutBeingHit())
                        SetAttack(customAttackID, customPreparationTime);
                }
                else if (!attackActive && !eScript.stunActive && coroutine_attack == null && eScript.flipping == false)
                    eScript.Flip(waitBeforeFlipAfterAttackTime);
            }

            // Walking stops whenever an attack is in range, including while waiting to flip.
            eScript.WalkAnimState(false);
        }
        else
        {
            // Out of range, the enemy still turns toward the player so its approach faces the
            // right way.
            if (!eScript.IsFacingThePlayer_NoCondition() && !attackActive && !eScript.stunActive && coroutine_attack == null)
                eScript.Flip(waitBeforeFlipAfterAttackTime);
        }
    }

    /// <summary>
    /// The gate is repeated because Melee_CinematicAttack calls this directly, bypassing
    /// DetermineAttackMove.
    /// </summary>
    void SetAttack(string customAttackID = "", float customPreparationTime = -1f)
    {
        if (!canAttack || IsAnyAttackActiveWithoutBeingHit())
            return;

        // The default path advances the combo; a custom ID uses the held entry as a one-off attack
        // and leaves combo state untouched.
        if (string.IsNullOrEmpty(customAttackID))
        {
            // Order matters: SetAttackCombo may switch chains and reset comboIndex before
            // SetAttackDetailFromCombo advances it.
            SetAttackCombo();
            SetAttackDetailFromCombo();
        }
        else
            activeAttackDetail = GetAttackDetailFromID(activeComboDetailOnHold.attackID);

        eScript.Running_Set(false);

        // Runs before the wind-up starts, so listeners act before the preparation delay.
        GetActiveAttackDetail().eventBeforeAttack.Invoke(); //To change state of AI because of custom attack preparation

        float time = 0f;

        // Any value >= 0 overrides the roll, so 0 means no wait. For example, a roll of 0.8 from
        // (0.5, 1.0) with a poison multiplier of 1.5 gives 1.2 before difficulty scaling.
        if (customPreparationTime >= 0f)
            time = customPreparationTime;
        else
            time = Random.Range(activeAttackDetail.attackPreparationTime.x, activeAttackDetail.attackPreparationTime.y);

        time *= eScript.Poison_GetAttackPreperationMultiplier();

        //AI Difficulty
        time = DifficultyValues.Calculate_EnemyAttackPrepTime(time);


        // A type other than these three starts no coroutine.
        if (activeAttackDetail.attackType == AttackType.Melee)
            Melee(time);

        else if (activeAttackDetail.attackType == AttackType.Ranged)
            Fire(time);

        else if (activeAttackDetail.attackType == AttackType.Explode)
            Explode(time);
    }

    /// <summary>
    /// Cancels whatever is running, then forces the attack with this ID.
    /// </summary>
    public void Melee_CinematicAttack(string customAttackID)
    {
        DisableAttack();

        activeComboDetailOnHold = null;
        foreach (var detail in listAttackDetail)
        {
            if (detail.attackID == customAttackID)
            {
                activeComboDetailOnHold = detail;
                break;
            }
        }

        // An ID that is not found puts no attack on hold.
        if (activeComboDetailOnHold == null)
            return;

        // The 0.1 s wind-up is still scaled by poison and difficulty.
        SetAttack(customAttackID, 0.1f);

        // If SetAttack started nothing (for example because canAttack is false), the held entry is
        // swung immediately as a melee, whatever its type.
        if (!attackActive && !eScript.stunActive && coroutine_attack == null && coroutine_attackRecover == null)
        {
            activeAttackDetail = activeComboDetailOnHold;
            coroutine_attack = StartCoroutine(MeleeCoroutine(0f));
        }
    }

    void Melee(float time)
    {
        if (!attackActive && !eScript.stunActive && coroutine_attack == null && coroutine_attackRecover == null)
            coroutine_attack = StartCoroutine(MeleeCoroutine(time));
    }

    /// <summary>
    /// Zero time skips both the wind-up animation and the wait. If the player is not seen after the
    /// wait, the attack is dropped and no cooldown starts.
    /// </summary>
    IEnumerator MeleeCoroutine(float time)
    {
        if (time > 0)
        {
            // The wind-up trigger is suppressed while the enemy is being hit, but the wait still
            // happens.
            if (!eScript.beingHit)
                eScript.anim.SetTrigger("melee_before_prep");

            yield return new WaitForSeconds(time);

            eScript.anim.ResetTrigger("melee_before_prep");
        }

        // The collider size is set before the swing triggers, falling back to the default scale.
        if (activeAttackDetail.overrideCollScale)
            eScript.meleeScript.CollScale_Update(activeAttackDetail.collScale);

        else
            eScript.meleeScript.CollScale_Update(eScript.meleeScript.defaultCollScale);

        if (eScript.eyeScript.seingPlayer)
        {
            eScript.Running_Set(false);

            // The animator needs a trigger named exactly after the attackID.
            eScript.anim.SetTrigger(activeAttackDetail.attackID);
            attackActive = true;
            eScript.anim.SetBool("attackActive", true);
        }
        else
        {
            coroutine_attack = null;
            yield break;
        }

        // Cooldown starts when the swing begins; attackActive stays true until DisableAttack or a
        // manual reset.
        activeAttackDetail.CooldownStart();
        coroutine_attack = null;
    }

    void Fire(float time)
    {
        if (!attackActive && !eScript.stunActive && coroutine_attack == null && coroutine_attackRecover == null)
            coroutine_attack = StartCoroutine(FireCoroutine(time));
    }

    /// <summary>
    /// Same flow as the melee coroutine, but the wind-up trigger and wait always run.
    /// </summary>
    IEnumerator FireCoroutine(float time)
    {
        if (!eScript.beingHit)
            eScript.anim.SetTrigger("fire_before_prep");

        yield return new WaitForSeconds(time);

        eScript.anim.ResetTrigger("fire_before_prep");

        // A DroneWatcher fires even without sight of the player.
        if (eScript.eyeScript.seingPlayer || eScript.type == EnemyType.DroneWatcher)
        {
            eScript.Running_Set(false);

            eScript.anim.SetTrigger(activeAttackDetail.attackID);
            attackActive = true;
            eScript.anim.SetBool("attackActive", true);
        }
        else
        {
            coroutine_attack = null;
            yield break;
        }

        activeAttackDetail.CooldownStart();
        coroutine_attack = null;
    }

    #region Jump Attack 
    /// <summary>
    /// Unlike Melee, this does not check attackActive, and it uses whatever activeAttackDetail is
    /// already set.
    /// </summary>
    public void JumpAttack()
    {
        if (!eScript.stunActive && coroutine_attack == null && coroutine_attackRecover == null)
        {
            jumpAttackActive = true;

            coroutine_attack = StartCoroutine(Coroutine_JumpAttack());
        }
    }

    IEnumerator Coroutine_JumpAttack()
    {
        // Cleared at the start so the landing flag from a previous jump does not carry over.
        eScript.anim.SetBool("jump_attack_fell", false); //Set it up in the beginning for reverse jump to work

        Vector2 initialPos = new Vector2(transform.position.x, transform.position.y);
        // The player's x is the default target; an active boss platform replaces it, and an escape
        // position, checked later, wins over both.
        float destinationX = eScript.player.transform.position.x;

        //Only used while the boss platform is active
        if (eScript.bossFunctions_Shotgun != null && eScript.bossFunctions_Shotgun.platformActive)
            destinationX = eScript.bossFunctions_Shotgun.GetNextPlatformPos().x;

        if (GetActiveAttackDetail().useEscapePos && eScript.quickEscape != null)
            destinationX = eScript.quickEscape.GetEscapeTargetPos();

        AnimationCurve animCurveX = GetActiveAttackDetail().animCurve_JumpAttackPosX;
        AnimationCurve animCurveY = GetActiveAttackDetail().animCurve_JumpAttackPosY;

        //x distance to where it will land
        float distance = Mathf.Abs(transform.position.x - destinationX);

        // Example: from x 10 to 4 the distance is 6; a multiplier of 1.5 makes it 9, so the
        // landing point becomes x 1.
        distance *= GetActiveAttackDetail().distanceMultiplier;

        if (transform.position.x > destinationX)
            destinationX = transform.position.x - distance;

        else
            destinationX = transform.position.x + distance;

        // With distance 9 and a factor of 0.1 the duration is 0.9 s, then clamped to the min and
        // max; if min exceeds max, max wins.
        float animDuration = distance * GetActiveAttackDetail().animDistanceSpeedDecreaseMultiplier;

        if (animDuration < GetActiveAttackDetail().animMinDuration)
            animDuration = GetActiveAttackDetail().animMinDuration;

        if (animDuration > GetActiveAttackDetail().animMaxDuration)
            animDuration = GetActiveAttackDetail().animMaxDuration;

        //Player on opposite side
        if (HelperFunctions.IsNeedFlip(destinationX, transform))
            eScript.InstantFlip();

        // Copies are made so the triggered flags reset for each jump and do not write into the
        // configured list.
        var listAnimEvents = GetActiveAttackDetail().listJumpAnimEvents.ConvertAll(x => new EnemyAttackDetail.AnimationTimedEvent(x)); //to make a copy

        bool stopX_Movement = false;
        float animTime = 0f;

        // Advances by fixedDeltaTime in step with WaitForFixedUpdate. The normalised time can
        // overshoot 1 by up to one step on the last pass.
        while (animTime <= animDuration)
        {
            animTime += Time.fixedDeltaTime;

            float time = (animTime / animDuration);

            //Animation Triggers
            if (time > .4f && time < .5f) //middle of the jump
            {
                // Each animator bool is set once as time passes through its window: top around the
                // middle, falling after about two thirds, landed near the end.
                if (!eScript.anim.GetBool("jump_attack_top"))
                    eScript.anim.SetBool("jump_attack_top", true);
            }
            else if (time > .65f && time < .7f)
            {
                if (!eScript.anim.GetBool("jump_attack_falling"))
                    eScript.anim.SetBool("jump_attack_falling", true);
            }
            else if (time > .98f)
            {
                if (!eScript.anim.GetBool("jump_attack_fell"))
                    eScript.anim.SetBool("jump_attack_fell", true);
            }

            //Custom Time-Base Events
            foreach (var item in listAnimEvents)
            {
                // Each custom event fires once, on the first step whose time falls inside its
                // range.
                if (!item.triggered && time >= item.timeRange.x && time <= item.timeRange.y)
                {
                    item.customEvent.Invoke();
                    item.triggered = true;
                }
            }

            // Once set, the flag stays set, so x stays frozen for the rest of the jump even if the
            // obstacle clears.
            if (!GetActiveAttackDetail().dontStopAtWall && eScript.sideScript.IsRunningToObstacle() && !stopX_Movement)
                stopX_Movement = true;

            //Position According to animation curve time.
            float xPos = transform.position.x;
            if (!stopX_Movement)
                xPos = Mathf.Lerp(initialPos.x, destinationX, animCurveX.Evaluate(time));

            // The Y curve is an offset from the starting height, so a curve that ends at 0 lands
            // at the start height.
            float yPos = initialPos.y + animCurveY.Evaluate(time);

            transform.position = new Vector3(xPos, yPos, transform.position.z);

            yield return new WaitForFixedUpdate();
        }

        // Guarantees the landing flag is set even if the final window was stepped over.
        if (!eScript.anim.GetBool("jump_attack_fell"))
            eScript.anim.SetBool("jump_attack_fell", true);

        if (GetActiveAttackDetail().customShakeDuration > 0f)
            eScript.sceneController.camShakeScript.ShakeIt(GetActiveAttackDetail().customShakeDuration, GetActiveAttackDetail().customShakeAmount, GetActiveAttackDetail().customShakeDirection);

        // Unlike melee and fire, the cooldown starts only after landing.
        activeAttackDetail.CooldownStart();

        eScript.animScript.MeleeEnd(); //To Disable Melee object and mask
        eScript.animScript.SharpStop(0);
        coroutine_attack = null;
    }
    #endregion

    #region Explosion
    /// <summary>
    /// Runs only when no attack, stun or recovery is active, like Melee and Fire.
    /// </summary>
    void Explode(float time)
    {
        if (!attackActive && !eScript.stunActive && coroutine_attack == null && coroutine_attackRecover == null)
            coroutine_attack = StartCoroutine(ExplodeCoroutine(time));
    }

    /// <summary>
    /// No wind-up trigger is set here; both wind-up triggers are cleared after the wait.
    /// </summary>
    IEnumerator ExplodeCoroutine(float time)
    {
        if (time > 0)
            yield return new WaitForSeconds(time);

        eScript.anim.ResetTrigger("melee_before_prep");
        eScript.anim.ResetTrigger("fire_before_prep");

        if (eScript.eyeScript.seingPlayer)
        {
            eScript.Running_Set(false);

            attackActive = true;

            ExplodeAnimStart();
        }
        else
        {
            coroutine_attack = null;
            yield break;
        }

        activeAttackDetail.CooldownStart();
        coroutine_attack = null;
    }

    /// <summary>
    /// The exploding flag makes repeat calls do nothing. The method is public and also sets
    /// attackActive on eScript.attackController.
    /// </summary>
    public void ExplodeAnimStart()
    {
        if (eScript.exploding)
            return;

        eScript.exploding = true;

        eScript.attackController.attackActive = true;
        eScript.Running_Set(false);

        eScript.anim.ResetTrigger("to_idle");
        eScript.anim.SetBool("explode", true);
        eScript.anim.SetTrigger("explode_trigger");
        eScript.explode.ExplodeWarning();
    }
    #endregion



    #region Combo

    /// <summary>
    /// True only when more steps remain. For three steps, indices 0 and 1 return true and index 2
    /// returns false.
    /// </summary>
    public bool IsAttackOnComboStage()
    {
        if (activeComboDetail.comboList.Count > 1 && comboIndex > -1 && comboIndex < activeComboDetail.comboList.Count - 1)
            return true;

        return false;
    }

    /// <summary>
    /// Returns "" when no combo window is open or the chain is finished. For three steps at index
    /// 2, 2+1 &gt; 2 gives "".
    /// </summary>
    string GetAttackIdOfNextComboAttack()
    {
        if (activeComboDetail.comboList.Count > 0 && comboActive)
        {
            if (comboIndex + 1 > activeComboDetail.comboList.Count - 1)
                return "";

            return activeComboDetail.comboList[comboIndex + 1].attackID;
        }
        else
            return "";
    }

    /// <summary>
    /// While a combo is open the current chain is kept; otherwise the held entry becomes the chain
    /// and restarts at step 0.
    /// </summary>
    void SetAttackCombo()
    {
        if (comboActive)
            return;

        if (activeComboDetail != activeComboDetailOnHold)
        {
            comboIndex = 0;
            activeComboDetail = activeComboDetailOnHold;
        }
    }

    /// <summary>
    /// In an open combo the index advances and wraps to 0 past the end; otherwise it restarts at 0.
    /// </summary>
    void SetAttackDetailFromCombo()
    {
        if (activeComboDetail.comboList.Count > 0)
        {
            if (comboActive)
            {
                comboIndex++;

                if (comboIndex > activeComboDetail.comboList.Count - 1)
                    comboIndex = 0;
            }
            else
                comboIndex = 0;
        }
        else
            comboIndex = 0;


        // An attack without a combo list is its own single step.
        activeAttackDetail = activeComboDetail.comboList.Count > 0 ? GetAttackDetailFromID(activeComboDetail.comboList[comboIndex].attackID) : activeComboDetail;

        // On the last step the window closes at once. For three steps at index 2, 3 >= 3 resets;
        // an empty list always resets.
        if (comboIndex + 1 >= activeComboDetail.comboList.Count)
            ResetComboCooldown();
    }

    /// <summary>
    /// Opens the window for the next step and restarts its timer. A combo time of 0 leaves the
    /// window open until ResetComboCooldown.
    /// </summary>
    public void SetComboCooldown()
    {
        if (IsAttackOnComboStage())
        {
            comboActive = true;

            if (coroutine_combo != null)
                StopCoroutine(coroutine_combo);

            float comboTime = GetActiveComboTime();
            if (comboTime > 0f)
                coroutine_combo = StartCoroutine(Coroutine_Combo(comboTime));
        }
    }

    /// <summary>
    /// Uses real time, so unlike the other waits here it ignores Time.timeScale.
    /// </summary>
    IEnumerator Coroutine_Combo(float comboTime)
    {
        if (comboTime > 0f)
            yield return new WaitForSecondsRealtime(comboTime);

        comboActive = false;
        coroutine_combo = null;
    }

    public void ResetComboCooldown()
    {
        comboActive = false;

        if (coroutine_combo != null)
        {
            StopCoroutine(coroutine_combo);
            coroutine_combo = null;
        }
    }
    #endregion

    /// <summary>
    /// Only one recovery runs at a time; with no active detail nothing starts.
    /// </summary>
    public void RecoverFromAttack()
    {
        if (coroutine_attackRecover == null && activeAttackDetail != null)
            coroutine_attackRecover = StartCoroutine(RecoverFromAttackCoroutine(Random.Range(activeAttackDetail.attackRecoverTime.x, activeAttackDetail.attackRecoverTime.y)));
    }

    /// <summary>
    /// The handle is cleared last, so IsAnyAttackActive reports busy for the whole recovery,
    /// including the dodge check.
    /// </summary>
    IEnumerator RecoverFromAttackCoroutine(float time)
    {
        if (eScript.bossFunctions_Shotgun != null)
            eScript.bossFunctions_Shotgun.StunAction(); //Disable platform exception

        if (time > 0f)
            yield return new WaitForSeconds(time);

        //Dodge Attack Player
        eScript.CheckDodge();

        coroutine_attackRecover = null;
    }

    /// <summary>
    /// Hard reset of the attack state. It stops the attack coroutine but not the recovery or combo
    /// timer, and ends a running explosion while keeping the explode bool set.
    /// </summary>
    public void DisableAttack()
    {
        SetInitials();

        bool exploded = false;
        if (eScript.explode != null)
        {
            if (eScript.explode.explodeActive)
            {
                exploded = true;

                eScript.explode.ExplodeEnd(true);
            }

            eScript.explode.DisableChild();
        }

        // Triggers of disabled entries are not reset.
        foreach (var attack in listAttackDetail)
            if (!attack.disable) 
                eScript.anim.ResetTrigger(attack.attackID);


        eScript.Running_Set(false);

        eScript.anim.SetBool("attackActive", false);

        eScript.anim.SetBool("jump_attack_top", false);
        eScript.anim.SetBool("jump_attack_falling", false);
        eScript.anim.SetBool("jump_attack_fell", false);

        eScript.anim.ResetTrigger("melee_before_prep");
        eScript.anim.ResetTrigger("fire_before_prep");

        if (!exploded)
            eScript.anim.SetBool("explode", false);

        if (coroutine_attack != null)
        {
            StopCoroutine(coroutine_attack);
            coroutine_attack = null;
        }
        eScript.animScript.MeleeCancel();

        DisableMeleeObj();


        attackActive = false;

        eScript.animScript.JumpAttackEnd();

        eScript.animScript.DisableAttackAnimations();

        //Death & Stun
        if (eScript.Get_Alive() && !exploded && !eScript.stunActive)
        {
            bool escaping = false;
            if (eScript.quickEscape != null && eScript.quickEscape.escapeStarted)
                escaping = true;

            if (!escaping)
                eScript.anim.SetTrigger("to_idle");
        }
    }

    void DisableMeleeObj()
    {
        if (eScript.meleeObj == null)
            return;

        eScript.meleeObj.SetActive(false);
    }

    /// <summary>
    /// Starts running and shows the melee flash and a warning.
    /// </summary>
    public void EnemyFly_SawPlayer()
    {
        eScript.running = true;

        eScript.animScript.ColorFlash(ColorFlashTypes.Melee);

        eScript.animScript.ShowWarning();
    }

    #region Extra Functions
    /// <summary>
    /// Stops the attack and recovery coroutines but, unlike DisableAttack, leaves attackActive and
    /// the animator bools unchanged.
    /// </summary>
    public void StopCoroutines()
    {
        if (coroutine_attack != null)
        {
            StopCoroutine(coroutine_attack);

            eScript.anim.ResetTrigger("melee_before_prep");
            eScript.anim.ResetTrigger("fire_before_prep");

            coroutine_attack = null;

            DisableMeleeObj();
        }

        if (coroutine_attackRecover != null)
        {
            StopCoroutine(coroutine_attackRecover);

            coroutine_attackRecover = null;
        }
    }
    #endregion
}
