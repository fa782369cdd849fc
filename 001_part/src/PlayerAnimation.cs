/*
 * Drives the player's animation-side behaviour, mostly through public methods and animation-event
 * receivers that read and write state on the sibling Player component (cached with the
 * CharacterController2D on first use). Melee events run in order: MeleeActive opens the hitbox and
 * fires special attacks, then MeleeEnd closes it and either resets the combo or starts a timed
 * combo window that a later MeleeActive cancels. Disguise, hit flashes, beam tinting, climb
 * cooldown, vacuum movement, gravity and camera shake each keep their own coroutine handle here so
 * a restart can stop the previous run. The hit flash and the beam tint share the same coloured
 * overlay renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Seconds of unscaled (realtime) time the hit tint stays on, so a paused or slowed timeScale
    /// does not stretch it.
    /// </summary>
    public float hitEffectTime;
    public Color hitColor;

    [Header("Disguise")]
    [SerializeField] bool invokeEventsAtSceneStart;
    [SerializeField] UnityEvent events_DisguiseOn;
    [SerializeField] UnityEvent events_DisguiseOff;
    /// <summary>
    /// Current disguise state, compared in Disguise_Set so repeated calls with the same state do
    /// nothing.
    /// </summary>
    [HideInInspector] public bool disguised;

    [Header("Vacuum")]
    [SerializeField] AnimationCurve vacuumAnimCurve;

    /// <summary>
    /// Handle to the running combo-window timer; null when no window is open.
    /// </summary>
    Coroutine meleeComboCoroutine;
    Coroutine hitEffectCoroutine;
    Coroutine hammerEffectCoroutine;
    Coroutine coroutine_BeamAnim;
    Coroutine coroutine_ClimbCooldown;

    Player pScript;
    CharacterController2D cController;


    private void Awake()
    {
        // Caches Player and CharacterController2D from the same GameObject.
        SetInitials();
    }

    void SetInitials()
    {
        // Returns once cached, so callers such as ShieldAnimEnded, RestoreGravity and
        // ClimbDisableReset can call this on every event.
        if (pScript != null) { return; }

        pScript = GetComponent<Player>();
        cController = GetComponent<CharacterController2D>();
    }



    void PlayerChangeEnemyVisibility(AnimationEvent animEvent)
    {
        // An intParameter of 1 makes the player visible to enemies; any other value, including 0,
        // makes them invisible.
        pScript.PlayerInvisible(animEvent.intParameter == 1 ? false : true);
    }

    public void MeleeActive(AnimationEvent animEvent)
    {
        // Ignores the event unless a melee attack is in progress, so a stale event from an
        // interrupted clip cannot open the hitbox.
        if (!pScript.meleeAttack) { return; }

        string attackType = animEvent.stringParameter;

        pScript.allowCancel = false;
        pScript.meleeLastAttackType = attackType;

        // The box is resized before activation so the hitbox matches the current attack from its
        // first physics step.
        pScript.meleeScript.UpdateBoxColliderSize();
        pScript.meleeScript.gameObject.SetActive(true);
        pScript.consecutiveDodgeCount = 0;

        if (attackType == "hammer2")
        {
            pScript.pAreaAttack.HammerAreaAttack_Activate_Front();
        }
        else if (attackType == "hammer3")
        {
            pScript.pAreaAttack.HammerAreaAttack_Activate_FrontAndBack();
        }
        else if(attackType == "anomaly_wrestler" || attackType == "anomaly_gravity")
        {
            // Defaults to the gravity slot and switches to the wrestler slot below, so one
            // Bar_Reset call covers both anomaly attacks.
            var anomalySlot = SaveData_Equipment_Key.AnomalyPower_Gravity;

            //Wrestler
            if(attackType == "anomaly_wrestler")
            {
                pScript.pAreaAttack.AnomalyPowerEffect_Wrestler();
                anomalySlot = SaveData_Equipment_Key.AnomalyPower_Wrestler;
            }

            pScript.shieldAttackController.Bar_Reset(anomalySlot);
        }
        else if(attackType == "melee_jump" && !pScript.meleeAirUsed && !cController.m_Grounded)
        {
            // Zeroing only vertical velocity stops a mid-air jump melee from rising or falling
            // while horizontal motion is kept; this applies only once per airtime and only off the
            // ground.
            pScript.rBody.velocity = new Vector2(pScript.rBody.velocity.x, 0);
        }

        // Cancels any open combo window so it cannot expire and reset the combo while this attack
        // is still running.
        Coroutine_MeleeCombo_Stop();

        //Hammer Combo Image
        if (pScript.hasHammerCombo || pScript.hasHammerCombo2 || pScript.hasHammerCombo3)
        {
            if (pScript.hasHammerCombo)
            {
                // The three flag checks pick the hammer UI image (3, 1 or 2) for the first
                // matching flag and attack type and return; if none matches, image 0 is shown.
                if(attackType == "melee" || attackType == "melee_dodge_followup") { pScript.uiController.weaponInfoHolder.weaponInfo_Hammer.SetCustomWeaponImage(3); return; }
            }
            if (pScript.hasHammerCombo2)
            {
                if (attackType == "melee2" || attackType == "melee2_dodge") { pScript.uiController.weaponInfoHolder.weaponInfo_Hammer.SetCustomWeaponImage(1); return; }
            }
            if (pScript.hasHammerCombo3)
            {
                if (attackType == "melee3" || attackType == "melee3_dodge") { pScript.uiController.weaponInfoHolder.weaponInfo_Hammer.SetCustomWeaponImage(2); return; }
            }

            pScript.uiController.weaponInfoHolder.weaponInfo_Hammer.SetCustomWeaponImage(0);
        }
    }

    public void MeleeEnd(AnimationEvent animEvent)
    {
        float comboTime = animEvent.floatParameter;
        MeleeEnd_ComboTime(comboTime);
    }

    /// <summary>
    /// Closes the hitbox, advances the combo count, then applies reset rules per last attack type;
    /// a positive count opens a window of comboTime seconds in which the next melee keeps the
    /// combo.
    /// </summary>
    public void MeleeEnd_ComboTime(float comboTime = 0.3f)
    {
        MeleeObjDisable();
        // Cancelling is re-enabled only if this actually ended a melee and the player is not
        // mid-dodge.
        if (pScript.meleeAttack && !pScript.dodgeMove) { pScript.allowCancel = true; }
        pScript.meleeAttack = false;
        pScript.canMelee = true;
        pScript.meleeComboCount++;

        //----------

        try
        {
            // A ranged combo counts only when a main ranged weapon exists and has ammo above zero;
            // otherwise the melee combo rules below apply as if there were no bullet.
            bool hasBullet = pScript.hasRangedCombo;

            if (hasBullet) 
            { 
                if(pScript.rangedWeapon_Main == null) { hasBullet = false; }
                else if(pScript.rangedWeapon_Main.ammo <= 0) { hasBullet = false; }
            }

            //Input add
            if (pScript.meleeLastAttackType == "hammer" || pScript.meleeLastAttackType == "hammer_smash" || pScript.meleeLastAttackType == "melee_jump" || pScript.meleeLastAttackType == "melee_shield" || pScript.meleeLastAttackType == "anomaly_gravity" || pScript.meleeLastAttackType == "anomaly_wrestler")
            {
                // These attack types are combo finishers or one-offs, so the next melee always
                // starts a fresh combo.
                pScript.meleeComboCount = 0;
            }
            if (pScript.meleeComboCount > 0 && !hasBullet  && !pScript.hasHammerCombo)
            {
                // With no bullet and no hammer combo, the third hit ends the chain: e.g. last type
                // "melee3" with count 3 drops to 0 and MeleeCombo_Reset runs.
                if (pScript.meleeLastAttackType == "melee3" || pScript.meleeLastAttackType == "melee3_dodge" || pScript.meleeLastAttackType == "melee_stick") 
                {
                    pScript.meleeComboCount = 0;
                }
            }
            if (pScript.meleeComboCount > 0 && !hasBullet) //!hasHammerCombo: for when melee animation goes shortcut to hammer attack
            {
                if (pScript.meleeLastAttackType == "hammer2" || pScript.meleeLastAttackType == "hammer3") { pScript.meleeComboCount = 0; }
            }
        }
        catch(System.Exception ex)
        {
            // Any failure in the rules above is logged with the attack type, and the combo falls
            // back to a clean reset.
            Debug.LogError(ex.Message + " - meleeLastAttackType = " + pScript.meleeLastAttackType);
            pScript.meleeLastAttackType = "";
            pScript.meleeComboCount = 0;
        }

        //----------

        Coroutine_MeleeCombo_Stop();
        // A zero count resets state and UI now instead of waiting for a window to run out.
        if (pScript.meleeComboCount <= 0) { MeleeCombo_Reset(); return; }

        meleeComboCoroutine = StartCoroutine(MeleeCombo(comboTime));
    }

    public void AttackDisable() { MeleeDisable(); FireEnd(); }
    public void AttackDisable_ExcludeFire() { MeleeDisable(); }

    public void MeleeDisable()
    {
        // The null check lets this run safely before Awake has cached the Player.
        if (pScript == null) { return; }

        MeleeObjDisable();

        if (pScript.meleeAttack && !pScript.dodgeMove) { pScript.allowCancel = true; }

        pScript.meleeAttack = false;
    }

    public void MeleeObjDisable()
    {
        if (pScript == null) { return; }

        pScript.meleeScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts up to comboTime, checking once per frame; the clock pauses while a dodge-combo dodge
    /// is in progress and the player has dodged at most once in a row, so a combo can carry through
    /// a dodge.
    /// </summary>
    IEnumerator MeleeCombo(float comboTime)
    {
        float time = 0;

        do
        {
            yield return null;

            if (!pScript.hasDodgeCombo || !pScript.dodgeMove || pScript.consecutiveDodgeCount > 1) 
            { 
                time += Time.deltaTime; 
            }
        }
        while (time < comboTime);

        // Resets only if no new melee started during the window; otherwise the new attack's
        // MeleeEnd decides.
        if(!pScript.meleeAttack) { MeleeCombo_Reset(); }
        meleeComboCoroutine = null;
    }

    public void Coroutine_MeleeCombo_Stop()
    {
        if (meleeComboCoroutine == null) { return; }

        StopCoroutine(meleeComboCoroutine);
        meleeComboCoroutine = null;
    }

    public void MeleeCombo_Reset()
    {
        if (pScript == null) { return; }

        pScript.meleeLastAttackType = "";
        pScript.meleeComboCount = 0;

        pScript.uiController.weaponInfoHolder.weaponInfo_Hammer.SetCustomWeaponImage(0);
    }

    public void FireEnd()
    {
        if (pScript == null) { return; }
        // While the fire coroutine is still running, fire state is left intact so the shot
        // sequence is not cut short.
        if (pScript.fireCoroutineActive) { return; }

        if (pScript.fireAttack && !pScript.dodgeMove) { pScript.allowCancel = true; }
        
        pScript.fireAttack = false;
        pScript.fireAttack_OnCombo = false;

        pScript.Coroutine_Fire_Stop();
    }

    //---

    public void OpenShield()
    {
        pScript.shieldScript.OpenShield();
    }

    public void CloseShieldParry()
    {
        pScript.shieldScript.CloseShield();
    }

    //---

    public void Disguise_Enable()
    {
        Disguise_Set(true);
    }

    public void Disguise_Disable()
    {
        Disguise_Set(false);
    }

    public void Disguise_Set(bool state)
    {
        // Disguise changes are ignored in scenes that do not allow them; an unchanged state is
        // also ignored so sounds and events do not repeat.
        if (!pScript.sceneController.disguiseAllowed) { return; }
        if (disguised == state) { return; }

        pScript.anim.SetBool("disguise", state);
        disguised = state;

        // Disguised players can only walk; removing the disguise refreshes the trigger so overlaps
        // are checked again for the undisguised player.
        pScript.pCanvas.AmmoTextVisible(false);
        pScript.OnlyWalk(disguised);
        if (!state) { pScript.pTrigger.RefreshTrigger(); }

        if (state)
        {
            // At scene start the disguise-on sound is skipped and the on-events run only if
            // invokeEventsAtSceneStart is set; the off-events run in every case.
            if (!pScript.sceneController.IsAtSceneStart())
            {
                pScript.sceneController.soundScript.Play_Player_DisguiseOn(pScript.transform.position);
                events_DisguiseOn?.Invoke();
            }
            else if (invokeEventsAtSceneStart)
            {
                events_DisguiseOn?.Invoke();
            }
        }
        else
        {
            if (!pScript.sceneController.IsAtSceneStart()) { pScript.sceneController.soundScript.Play_Player_DisguiseOff(pScript.transform.position); }

            events_DisguiseOff?.Invoke();
        }


        pScript.uiController.weaponInfoHolder.weaponInfo_Disguise.SetCustomWeaponImage(disguised ? 1 : 0);


        //sound
        if (pScript.MoveState_Get() == PlayerMoveState.Walk)
        {
            // If the player is walking, the footstep sound stops when disguised and starts again
            // when undisguised, so it matches the current movement.
            if (disguised) { pScript.sceneController.soundScript.StopEventInstance(pScript.soundInstance_Foot); }
            else { pScript.soundInstance_Foot = pScript.sceneController.soundScript.Play_Player_Walk(pScript.soundParent.gameObject); }
        }
    }

    public void Disguise_Toggle()
    {
        Disguise_Set(!disguised);
    }

    //---

    public void AddForceToPlayerWithStop(float force)
    {
        // The sign of the impulse follows facing, e.g. force 5 facing left gives an impulse of -5
        // on x.
        int dir = 1;
        if (!cController.IsFacingRight()) { dir = -1; }

        // Clearing horizontal velocity first makes the resulting speed depend only on this
        // impulse, not on earlier movement.
        pScript.rBody.velocity = new Vector2(0, pScript.rBody.velocity.y);
        pScript.rBody.AddForce(new Vector2(force * dir, 0), ForceMode2D.Impulse);
    }

    public void AddForceToPlayer(float force)
    {
        int dir = 1;
        if (!cController.IsFacingRight()) { dir = -1; }

        pScript.rBody.AddForce(new Vector2(force * dir, 0), ForceMode2D.Impulse);
    }

    //---

    public void HitEffect()
    {
        pScript.shieldScript.CloseShield();

        // Restarting stops the previous flash, so repeated hits extend the tint instead of an
        // older coroutine turning it off early.
        if (hitEffectCoroutine != null) { StopCoroutine(hitEffectCoroutine); }
        hitEffectCoroutine = StartCoroutine(HitEffectCoroutine());
    }

    IEnumerator HitEffectCoroutine()
    {
        ColoredSpriteStatus(true);

        pScript.sColoredRenderer.color = hitColor;
        yield return new WaitForSecondsRealtime(hitEffectTime);

        ColoredSpriteStatus(false);

        // Restores the overlay colour to white after hiding it; the beam tint also uses this
        // renderer.
        pScript.sColoredRenderer.color = new Color(1, 1, 1);
    }

    void ColoredSpriteStatus(bool status)
    {
        pScript.sColoredRenderer.gameObject.SetActive(status);
    }    

    //---

    public void LandEffect()
    {
        // Spawns the pooled landing effect at a fixed offset below the player and slightly behind
        // on z.
        pScript.sceneController.objectPool.GetObj_Effect(EffectType.LandEffect, 1, transform.position.x, transform.position.y - 1.075f, transform.position.z + 0.1f);
    }

    //---

    public void EndClimb()
    {
        // The climbing check makes repeat calls harmless; colliders become solid again and gravity
        // is restored before the short cooldown starts.
        if (!pScript.climbing) { return; }

        pScript.coll.isTrigger = false;
        pScript.collDown.isTrigger = false;

        RestoreGravity();

        pScript.climbing = false;
        pScript.climbObj = null;
        pScript.groundCheckObj.SetActive(true);

        Coroutine_ClimbCooldown_Start();
    }

    public void Coroutine_ClimbCooldown_Start()
    {
        if (coroutine_ClimbCooldown != null) { Coroutine_ClimbCooldown_Stop(); }
        // The cooldown lasts 0.1 s of scaled time, during which climbOnCooldown blocks starting a
        // new climb.
        pScript.climbOnCooldown = true;
        coroutine_ClimbCooldown = StartCoroutine(Coroutine_ClimbCooldown());
    }

    IEnumerator Coroutine_ClimbCooldown()
    {
        if (coroutine_ClimbCooldown == null) { Coroutine_ClimbCooldown_Stop(); }
        yield return new WaitForSeconds(0.1f);
        pScript.climbOnCooldown = false;
        coroutine_ClimbCooldown = null;
    }

    void Coroutine_ClimbCooldown_Stop()
    {
        if (coroutine_ClimbCooldown == null) { return; }

        StopCoroutine(coroutine_ClimbCooldown);
        coroutine_ClimbCooldown = null;
        pScript.climbOnCooldown = false;
    }

    //---
    //MINIGAME Vacuum Method
    public float PlayerVacuum(Vector3 targetPos)
    {
        // Moves the player to targetPos along vacuumAnimCurve and returns the duration so the
        // caller can wait for it.
        Vector3 beginPos = pScript.transform.position;

        //Z value not change
        targetPos.z = beginPos.z;

        //animation duration based on distance
        float animDuration = 0.1f * Vector2.Distance(beginPos, targetPos);

        StartCoroutine(Coroutine_PlayerVacuum(beginPos, targetPos, animDuration));

        return animDuration;
    }

    IEnumerator Coroutine_PlayerVacuum(Vector3 beginPos, Vector3 targetPos, float animDuration)
    {
        // Time starts one physics step in, and each loop adds another before sampling, so the
        // first sample is at two steps; a zero distance gives zero duration and the loop never
        // runs.
        float animTime = 0;
        animTime += Time.fixedDeltaTime;

        // Gravity and velocity are cleared so physics does not fight the direct position writes;
        // gravity is not restored here.
        SetGravityAndVelocity_ToZero();

        while (animTime <= animDuration)
        {
            animTime += Time.fixedDeltaTime;
            float targetTime = animTime / animDuration;

            pScript.transform.position = Vector3.Lerp(beginPos, targetPos, vacuumAnimCurve.Evaluate(targetTime));

            yield return new WaitForFixedUpdate();
        }
    }

    void ShieldAnimEnded()
    {
        SetInitials();
        // The pScript.past check skips these updates when set; otherwise cancelling is allowed
        // again unless a dodge is in progress.
        if (pScript.past) { return; }

        if (!pScript.dodgeMove) { pScript.allowCancel = true; }
        pScript.shieldScript.shieldAnimStatus = false;
    }


    //---

    public void RestoreGravity()
    {
        SetInitials();
        if (pScript.past) { return; }
        // gravityScaleBeg holds the normal gravity scale; writing is skipped when it already
        // matches.
        if (pScript.rBody.gravityScale == pScript.gravityScaleBeg) { return; }
        pScript.rBody.gravityScale = pScript.gravityScaleBeg;
    }

    public void SetGravity_ToZero()
    {
        if (pScript.rBody.gravityScale == 0f) { return; }
        pScript.rBody.gravityScale = 0f;
    }

    public void SetGravityAndVelocity_ToZero()
    {
        SetGravity_ToZero();
        pScript.rBody.velocity = Vector2.zero;
    }

    void ChangeTransformX(float x)
    {
        int dir = 1;
        // Shifts the player along the facing direction, e.g. x = 0.5 while facing left moves the
        // player 0.5 units to the left.
        if (!pScript.cController.IsFacingRight()) { dir = -1; }

        transform.position = new Vector3(transform.position.x + x * dir, transform.position.y, transform.position.z);
    }

    void ChangeTransformY(float y)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + y, transform.position.z);
    }

    //--- 

    void EffectActive(AnimationEvent animEvent)
    {
        bool activate = true;
        // An intParameter above zero turns the effect on; zero or negative turns it off.
        if (animEvent.intParameter <= 0) { activate = false; }


        if (animEvent.stringParameter == "hammer")
        {
            pScript.effectHammer1.SetActive(activate);
        }

        if (activate)
        {
            // An activated effect turns itself off after 0.2 s of scaled time.
            hammerEffectCoroutine = StartCoroutine(HammerEffectDeactivate());
        }
        else
        {
            if (hammerEffectCoroutine != null) { StopCoroutine(hammerEffectCoroutine); hammerEffectCoroutine = null; }
        }
    }

    IEnumerator HammerEffectDeactivate()
    {
        yield return new WaitForSeconds(0.2f);
        pScript.effectHammer1.SetActive(false);
        hammerEffectCoroutine = null;
    }

    public void HammerSmashFlyEnd()
    {
        if (pScript == null) { return; }

        // Ends the airborne part of the hammer smash by restoring gravity and hiding the
        // electrified object.
        pScript.hammerSmashOnFly = false;
        RestoreGravity();
        pScript.pAreaAttack.ElectrifiedObj_Set(false);
    }

    void ClimbDisableReset()
    {
        SetInitials();
        if (pScript.past) { return; }
        pScript.anim.ResetTrigger("climb_disable");
    }

    //

    public void DodgeState(bool state)
    {
        if (state)
        {
            // Swaps the sprite material to the alternate diffuse while dodging and back to the
            // normal diffuse afterwards.
            pScript.sRenderer.material = pScript.sceneController.spriteDiffuseBleak2;
        }
        else
        {
            pScript.sRenderer.material = pScript.sceneController.spriteDiffuse;
        }
    }

    //BEAM ANIM

    List<EnemyBeam> listEnemyBeamsOnPlayer = new List<EnemyBeam>();

    public void Beam_Add(EnemyBeam eBeam)
    {
        // Duplicates are ignored; the tint coroutine starts only if none is running and the object
        // is active, because coroutines cannot start on inactive objects.
        if (listEnemyBeamsOnPlayer.Contains(eBeam)) { return; }

        listEnemyBeamsOnPlayer.Add(eBeam);

        if(gameObject.activeInHierarchy && coroutine_BeamAnim == null)
        {
            coroutine_BeamAnim = StartCoroutine(Coroutine_Beam_Anim());
        }
    }

    public void Beam_Remove(EnemyBeam eBeam)
    {
        if (!listEnemyBeamsOnPlayer.Contains(eBeam)) { return; }

        listEnemyBeamsOnPlayer.Remove(eBeam);

        // Once the last beam is removed, the tint ends and the overlay is hidden.
        if (listEnemyBeamsOnPlayer.Count <= 0)
        {
            Coroutine_Beam_Anim_Stop();
        }
    }

    void Coroutine_Beam_Anim_Stop()
    {
        if (coroutine_BeamAnim == null) { return; }
        coroutine_BeamAnim = null;

        pScript.sColoredRenderer.gameObject.SetActive(false);
        pScript.sColoredRenderer.color = Color.white;

        listEnemyBeamsOnPlayer.Clear();
    }

    IEnumerator Coroutine_Beam_Anim()
    {
        if (!pScript.sColoredRenderer.gameObject.activeInHierarchy)
        {
            pScript.sColoredRenderer.gameObject.SetActive(true);
        }

        // The overlay is shown and shaken once at the start and then recoloured every frame while
        // any beam is listed.
        pScript.sColoredRenderer.GetComponent<Shake>().ShakeIt();

        while(listEnemyBeamsOnPlayer.Count > 0)
        {
            float greenBlue = 0;
            float maxDamage = 0;

            //Find the maximum damaged deal
            foreach(EnemyBeam eBeam in listEnemyBeamsOnPlayer)
            {
                if (eBeam.damagePercentageToPlayer > maxDamage)
                {
                    maxDamage = eBeam.damagePercentageToPlayer;
                }
            }

            //turn the character in to red
            greenBlue = 0.75f - (0.0075f * maxDamage);
            var col = new Color(1, greenBlue, greenBlue);

            pScript.sColoredRenderer.color = col;

            if (!pScript.sColoredRenderer.gameObject.activeInHierarchy)
            {
                pScript.sColoredRenderer.gameObject.SetActive(true);
            }

            yield return new WaitForEndOfFrame();

            // Null entries are removed first so the next two predicates do not dereference them;
            // beams that are inactive or not firing are then dropped.
            listEnemyBeamsOnPlayer.RemoveAll(x => x == null);
            listEnemyBeamsOnPlayer.RemoveAll(x => !x.gameObject.activeInHierarchy);
            listEnemyBeamsOnPlayer.RemoveAll(x => !x.Get_BeamActive());
        }

        Coroutine_Beam_Anim_Stop();
    }

    //--

    public void CamShake_Hammer_Shortcut()
    {
        CamShake_Hammer(Vector2.down, 0.1f);
    }

    public void CamShake_Hammer(float shakeAmount)
    {
        CamShake_Hammer(Vector2.down, shakeAmount);
    }

    public void CamShake_Hammer(Vector2 direction, float shakeAmount = 0.1f)
    {
        // Shakes only when grounded, for half the melee shake duration; the overloads default to a
        // downward direction and amount 0.1.
        if (pScript.cController.m_Grounded)
        {
            pScript.sceneController.camShakeScript.ShakeIt(pScript.meleeScript.shakeDuration * 0.5f, shakeAmount, direction);
        }
    }

    public void CamShake_Hammer_WithMultiplier(Vector2 direction, float shakeAmount = 0.1f, float durationMultipler = 1f)
    {
        if (pScript.cController.m_Grounded)
        {
            // Same as CamShake_Hammer, with the halved duration scaled by durationMultipler.
            pScript.sceneController.camShakeScript.ShakeIt(pScript.meleeScript.shakeDuration * 0.5f * durationMultipler, shakeAmount, direction);
        }
    }

    //SOUND

    void Sound_PunchSwing(int index = 0)
    {
        pScript.soundController.PlayMeleeSwing(pScript.transform.position, index);
    }

    public void Sound_PlayShotgunReload()
    {
        pScript.soundController.PlayShotgunReload(transform.position);
    }

    public void Sound_PlayRevolverReload()
    {
    }
}
