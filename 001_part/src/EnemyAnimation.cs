/*
 * Drives an enemy's animation-side behaviour: it finds the owning Enemy, then exposes methods
 * (many shaped as animation event targets) that show attack warnings, switch the melee hitbox,
 * fire, push the rigidbody, tint and flash the sprite overlay, manage the stun effect, shield
 * pose, reflection, blood and sounds. Horizontal and vertical force coroutines share currentForceY
 * and check each other's handles, so a vertical push rides along with horizontal impulses. The hit
 * tint and the colour flash share one overlay renderer: starting a flash cancels the tint, and the
 * tint only resets the overlay when no flash is running. ColorFlash for an attack stores
 * lastColor, which ShowWarning later uses for the warning fill, so the flash should come before
 * the warning.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EnemyAnimation : MonoBehaviour
{
    /// <summary>
    /// Realtime seconds between impulses in both force coroutines, and also the amount added to
    /// their elapsed time; with 0.1 and a duration of 0.5 the loop applies about five impulses, and
    /// with 0 elapsed time never advances, so it runs every frame until restricted or stopped.
    /// </summary>
    [Range(0f, 1f)]
    public float addForceUpdateRate;
    /// <summary>
    /// Realtime seconds the hit or stun tint from SpriteEffect stays before the overlay is reset.
    /// </summary>
    public float hitEffectTime;
    public Color hitColor;
    public Color stunColor;
    public Color meleeColor;
    public Color nonBlockableMeleeColor;
    public Color rangedColor;
    /// <summary>
    /// Realtime seconds between each on and off toggle of the colour flash.
    /// </summary>
    public float flashChangeTime;
    private bool flashManuelDisable;
    [Header("Reflection")]
    [SerializeField]
    private Reflection reflection;
    [Header("Sprite Remnant")]
    [SerializeField]
    private CharacterSpriteRemnant spriteRemnant;
    [Header("Blood Spills")]
    [SerializeField]
    private List<BloodSpill_Custom> listBloodSpills;
    [Header("Effect")]
    [SerializeField]
    private EffectAnimation effectPoison;
    /// <summary>
    /// FMOD instances started by the boomer sound methods, kept so Sound_StopSoundInstances can
    /// stop them together.
    /// </summary>
    private List<FMOD.Studio.EventInstance> listSoundInstances = new List<FMOD.Studio.EventInstance>();

    /// <summary>
    /// Pooled stun effect; null means no stun effect is showing, which StunEffect_Activate and
    /// StunEffect_Disable use as their guard.
    /// </summary>
    private GameObject effectStunObj;
    private Coroutine spriteEffectCoroutine;
    private Coroutine colorFlashCoroutine;
    /// <summary>
    /// Non-null only while the horizontal force coroutine runs; AddForce_Vertical skips its own
    /// impulse while this is set.
    /// </summary>
    [HideInInspector]
    public Coroutine coroutine_addForce;
    [HideInInspector]
    public Coroutine coroutine_addForceVertical;
    /// <summary>
    /// Vertical part added to every horizontal impulse; set by the vertical force coroutine and
    /// returned to 0 when it ends or is stopped.
    /// </summary>
    private float currentForceY;
    /// <summary>
    /// Type given to the last ColorFlash call, so DisableColorFlash(type) only cancels a flash of
    /// that same type.
    /// </summary>
    private ColorFlashTypes curColorFlashType;
    /// <summary>
    /// Colour of the last attack flash, reused for the large warning fill; before any attack flash
    /// it is the default Color, transparent black.
    /// </summary>
    private Color lastColor;

    private Enemy eScript;

    void Awake()
    {
        SetInitials();
    }
    void OnEnable()
    {
        Idle_Randomize();
    }

    /// <summary>
    /// Finds the Enemy on this object or an ancestor, then via the parent's ancestors, then on the
    /// grandparent, and runs the Enemy's own setup so its fields are ready; if none is found, the
    /// final call throws a NullReferenceException.
    /// </summary>
    private void SetInitials()
    {
        // Already resolved, so the repeated calls from Idle_Randomize, JumpAttackEnd and
        // DisableAttackAnimations cost nothing.
        if (eScript != null)
        {
            return;
        }

        eScript = GetComponentInParent<Enemy>();
        if (eScript == null)
        {
            eScript = transform.parent.GetComponentInParent<Enemy>();
        }
        if (eScript == null)
        {
            eScript = transform.parent.parent.GetComponent<Enemy>();
        }
        eScript.SetInitials();
    }
    /// <summary>
    /// Only melee and pistol enemies get the idle prep loop; runs on every enable.
    /// </summary>
    private void Idle_Randomize()
    {
        SetInitials();
        if (eScript.type != EnemyType.Melee && eScript.type != EnemyType.Pistol)
        {
            return;
        }

        StartCoroutine(Coroutine_Idle_Randomize());
    }
    /// <summary>
    /// Endless loop: every 1.75 to 2.25 realtime-independent seconds it may trigger an attack-prep
    /// animation while the enemy sees the player; it ends only when the coroutine is stopped.
    /// </summary>
    private IEnumerator Coroutine_Idle_Randomize()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1.75f, 2.25f));
            // Range(0, 100) returns 0 to 99, so values below 50 skip half of the ticks.
            if (Random.Range(0, 100) < 50)
            {
                continue;
            }

            if (!eScript.eyeScript.seingPlayer)
            {
                continue;
            }

            // The standstill, attack, stun and hit checks apply only while control is enabled;
            // with control disabled the prep trigger can fire as soon as the player is seen.
            if (eScript.controlEnabled)
            {
                if (eScript.moveSpeed != 0f)
                {
                    continue;
                }
                if (eScript.attackController.attackActive)
                {
                    continue;
                }
                if (eScript.stunActive)
                {
                    continue;
                }
                if (eScript.beingHit)
                {
                    continue;
                }
            }

            // Prepare for attack.
            if (eScript.type == EnemyType.Melee)
            {
                eScript.anim.SetTrigger("melee_before_prep");
            }
            else if (eScript.type == EnemyType.Pistol)
            {
                eScript.anim.SetTrigger("fire_before_prep");
            }
        }
    }
    /// <summary>
    /// Bails out when stunned, unable to attack, dodging, in awareness movement or cancelled;
    /// otherwise turns the enemy to face the player and then shows the warning if both UI settings
    /// allow it.
    /// </summary>
    public void ShowWarning()
    {
        if (eScript.stunActive)
        {
            return;
        }
        if (!eScript.attackController.canAttack)
        {
            return;
        }
        if (eScript.dodgeMove)
        {
            return;
        }
        if (eScript.Get_AwarenessMovementActive())
        {
            return;
        }
        if (eScript.attackCancelled)
        {
            return;
        }

        if (eScript.player != null)
        {
            // Facing comes from the sign of localScale.x, positive meaning right; player at x 5,
            // enemy at x 2 with scale -1 means it faces away, so it flips.
            if (((eScript.player.transform.position.x) > eScript.transform.position.x && (eScript.transform.localScale.x) < 0) ||
            ((eScript.player.transform.position.x) < eScript.transform.position.x && (eScript.transform.localScale.x) > 0))
            {
                eScript.Flip(0f);
            }
        }

        // The flip above has already happened, so hiding the warning UI does not change how the
        // enemy turns.
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }
        if (!SaveSystem.GetSettings_General_AttackWarningUI())
        {
            return;
        }

        // Matches the warning to the colour of the last attack flash from ColorFlash.
        eScript.eCanvas.imgWarningFill.color = lastColor;
        Warning(true);
    }
    public void Warning(bool state)
    {
        eScript.eCanvas.Warning_SetState(state);
    }
    public void WarningSmall(bool state)
    {

    }

    /// <summary>
    /// The warning is hidden first in every case; the hitbox opens only if the attack is still
    /// active, so an attack cancelled during its wind-up does not hit.
    /// </summary>
    public void MeleeActive()
    {
        Warning(false);
        if (eScript.Get_AwarenessMovementActive())
        {
            return;
        }
        if (!eScript.attackController.attackActive)
        {
            return;
        }
        eScript.meleeObj.SetActive(true);
    }
    /// <summary>
    /// Fires, then ends the attack state: clears the animator bool, discards a pending "hit"
    /// trigger unless stunned, starts recovery and the combo cooldown.
    /// </summary>
    public void FireActive()
    {
        Warning(false);
        eScript.Fire();
        eScript.attackController.attackActive = false;
        if (!eScript.stunActive)
        {
            eScript.anim.ResetTrigger("hit");
        }
        eScript.anim.SetBool("attackActive", false);
        eScript.attackController.RecoverFromAttack();
        eScript.attackController.SetComboCooldown();
    }
    /// <summary>
    /// Ends an attack like FireActive but without firing and without a combo cooldown; the
    /// AlphaShotgun boss keeps attackActive true during its "fire_coins" attack, and the animator
    /// bool mirrors whatever remains.
    /// </summary>
    public void FireActive_WithNoFire()
    {
        Warning(false);
        if (eScript.type == EnemyType.Boss && eScript.bossType == BossType.AlphaShotgun)
        {
            if(eScript.attackController.GetActiveAttackDetail().attackID != "fire_coins")
            {
                eScript.attackController.attackActive = false;
            }
        }
        else
        {
            eScript.attackController.attackActive = false;
        }
        if (!eScript.stunActive)
        {
            eScript.anim.ResetTrigger("hit");
        }
        eScript.anim.SetBool("attackActive", eScript.attackController.attackActive);
        eScript.attackController.RecoverFromAttack();
    }
    /// <summary>
    /// Tolerates a missing enemy or hitbox, closes the hitbox and clears attack state without
    /// starting recovery.
    /// </summary>
    public void MeleeCancel()
    {
        if (eScript == null)
        {
            return;
        }

        if (eScript.meleeObj != null)
        {
            eScript.meleeObj.SetActive(false);
        }
        eScript.attackController.attackActive = false;
        if (!eScript.stunActive)
        {
            eScript.anim.ResetTrigger("hit");
        }
        eScript.anim.SetBool("attackActive", false);
    }
    /// <summary>
    /// Full melee ending: cancel, then recovery, combo cooldown and a stop of the body's motion.
    /// </summary>
    public void MeleeEnd()
    {
        MeleeCancel();
        eScript.attackController.RecoverFromAttack();
        eScript.attackController.SetComboCooldown();
        eScript.SharpStop(false);
    }

    public void JumpAttack()
    {
        eScript.attackController.JumpAttack();
    }
    /// <summary>
    /// Runs only while a jump attack is active; clears the jump bools and the idle prep triggers so
    /// a queued prep does not play after landing, stops the attack coroutine, restores movement,
    /// attacking and flipping, and clears the flag last.
    /// </summary>
    public void JumpAttackEnd()
    {
        SetInitials();
        if (!eScript.attackController.jumpAttackActive)
        {
            return;
        }

        eScript.anim.SetBool("jump_attack_top", false);
        eScript.anim.SetBool("jump_attack_falling", false);
        eScript.anim.SetBool("jump_attack_fell", false);
        eScript.anim.ResetTrigger("melee_before_prep");
        eScript.anim.ResetTrigger("fire_before_prep");

        eScript.attackController.AttackActive_SetManually(false);
        if (eScript.attackController.coroutine_attack != null)
        {
            eScript.attackController.StopCoroutine(eScript.attackController.coroutine_attack);
            eScript.attackController.coroutine_attack = null;
        }

        eScript.SetCanMove(true);
        eScript.attackController.ChangeCanAttack(true);
        eScript.eyeScript.Set_CanFlip(true);
        eScript.attackController.jumpAttackActive = false;
    }

    /// <summary>
    /// Forces apply only with control enabled, no stun, and either an attack or a dodge in
    /// progress; any other state is restricted.
    /// </summary>
    private bool IsAddForceRestricted()
    {
        bool isRestricted = false;
        if (!eScript.controlEnabled || eScript.stunActive)
        {
            isRestricted = true;
        }
        else
        {
            if (!eScript.attackController.attackActive && !eScript.dodgeMove)
            {
                isRestricted = true;
            }
        }

        return isRestricted;
    }
    /// <summary>
    /// Animation event: intParameter is the impulse strength and floatParameter the duration in
    /// seconds; a running horizontal push is replaced.
    /// </summary>
    public void AddForceWithTime(AnimationEvent animEvent)
    {
        if (IsAddForceRestricted())
        {
            return;
        }

        int force = animEvent.intParameter;
        float time = animEvent.floatParameter;
        Stop_AddForceCoroutine();
        coroutine_addForce = StartCoroutine(AddForceCoroutine(force, time));
        eScript.moving = true;
    }
    /// <summary>
    /// The restriction is re-checked every tick, so a stun or a cancelled attack ends the push
    /// early.
    /// </summary>
    private IEnumerator AddForceCoroutine(float force, float time)
    {
        float timeCur = 0f;
        while (timeCur < time)
        {
            if (IsAddForceRestricted())
            {
                break;
            }

            // While running into an obstacle the impulse is skipped but the time still counts
            // toward the duration.
            if (!eScript.sideScript.IsRunningToObstacle())
            {
                AddForce(force);
            }

            yield return new WaitForSecondsRealtime(addForceUpdateRate);
            timeCur += addForceUpdateRate;
        }

        // If a vertical push is still running when the horizontal one ends, the body's motion is
        // stopped.
        if (coroutine_addForceVertical != null)
        {
            eScript.SharpStop(false, false, false);
        }
        coroutine_addForce = null;
    }
    public void Stop_AddForceCoroutine()
    {
        if (coroutine_addForce != null)
        {
            StopCoroutine(coroutine_addForce);
            coroutine_addForce = null;
        }
    }
    /// <summary>
    /// Direction follows facing; force 3 while facing left with currentForceY 2 gives an impulse of
    /// (-3, 2).
    /// </summary>
    public void AddForce(float force)
    {
        if (IsAddForceRestricted())
        {
            return;
        }

        int dir = 1;
        if (eScript.transform.localScale.x < 0f)
        {
            dir = -1;
        }
        eScript.rBody.AddForce(new Vector2(force * dir, currentForceY), ForceMode2D.Impulse);
        eScript.moving = true;
    }
    /// <summary>
    /// Vertical counterpart of AddForceWithTime, with the same event parameters; a running vertical
    /// push is replaced.
    /// </summary>
    public void AddForceWithTime_Vertical(AnimationEvent animEvent)
    {
        if (IsAddForceRestricted())
        {
            return;
        }

        int force = animEvent.intParameter;
        float time = animEvent.floatParameter;
        Stop_AddForceCoroutine_Vertical();
        coroutine_addForceVertical = StartCoroutine(AddForceCoroutine_Vertical(force, time));
        eScript.moving = true;
    }
    /// <summary>
    /// Publishes the force as currentForceY so horizontal impulses carry it, and applies its own
    /// vertical impulses each tick.
    /// </summary>
    private IEnumerator AddForceCoroutine_Vertical(float force, float time)
    {
        currentForceY = force;
        float timeCur = 0f;
        while (timeCur < time)
        {
            if (IsAddForceRestricted())
            {
                break;
            }

            AddForce_Vertical(force);

            yield return new WaitForSecondsRealtime(addForceUpdateRate);
            timeCur += addForceUpdateRate;
        }

        currentForceY = 0f;
        coroutine_addForceVertical = null;
    }
    public void Stop_AddForceCoroutine_Vertical()
    {
        if (coroutine_addForceVertical != null)
        {
            currentForceY = 0f;
            StopCoroutine(coroutine_addForceVertical);
            coroutine_addForceVertical = null;
        }
    }
    public void AddForce_Vertical(float force)
    {
        if (IsAddForceRestricted())
        {
            return;
        }
        // While a horizontal push runs, the vertical part already travels inside its impulses
        // through currentForceY, so a separate impulse here would add it twice.
        if (coroutine_addForce != null)
        {
            return;
        }

        eScript.rBody.AddForce(new Vector2(0, force), ForceMode2D.Impulse);
        eScript.moving = true;
    }
    /// <summary>
    /// Any positive value passes true as the second argument, zero or negative passes false.
    /// </summary>
    public void SharpStop(int nonConditional = 0)
    {
        eScript.SharpStop(true, nonConditional > 0 ? true : false, false);
    }

    /// <summary>
    /// Forwards a blocked hit to the player's shield: a parry, or a defence taking toShieldDamage.
    /// </summary>
    public void ShieldEffect(bool parryActive, float toShieldDamage = 0f)
    {
        if (parryActive)
        {
            eScript.sceneController.pScript.shieldScript.Parry(false);
        }
        else
        {
            eScript.sceneController.pScript.shieldScript.Defence(toShieldDamage);
        }
    }


    /// <summary>
    /// Stops the tint and flash coroutines without resetting the overlay, so a colour showing at
    /// that moment stays.
    /// </summary>
    public void StopAllAnimCoroutines()
    {
        if(spriteEffectCoroutine != null)
        {
            StopCoroutine(spriteEffectCoroutine);
            spriteEffectCoroutine = null;
        }
        if(colorFlashCoroutine != null)
        {
            StopCoroutine(colorFlashCoroutine);
            colorFlashCoroutine = null;
        }
    }
    /// <summary>
    /// Restarts the tint; starting is skipped when the object is inactive in the hierarchy, since
    /// Unity cannot start a coroutine there.
    /// </summary>
    public void SpriteEffect(string type)
    {
        if (spriteEffectCoroutine != null)
        {
            StopCoroutine(spriteEffectCoroutine);
            spriteEffectCoroutine = null;
        }

        if (gameObject.activeInHierarchy)
        {
            spriteEffectCoroutine = StartCoroutine(SpriteEffectCoroutine(type));
        }
    }
    /// <summary>
    /// "hit" and "stun" set their colours; any other string shows the overlay with its current
    /// colour.
    /// </summary>
    private IEnumerator SpriteEffectCoroutine(string type)
    {
        ColoredSpriteStatus(true);
        if (type == "hit")
        {
            eScript.sColoredRenderer.color = hitColor;
        }
        else if(type == "stun")
        {
            eScript.sColoredRenderer.color = stunColor;
        }
        yield return new WaitForSecondsRealtime(hitEffectTime);
        // A flash started meanwhile owns the overlay, so the tint leaves it alone.
        if(colorFlashCoroutine == null)
        {
            ColoredSpriteStatus(false);
            eScript.sColoredRenderer.color = new Color(1f, 1f, 1f);
        }
    }

    public void BodyParts_SetActive(bool state)
    {
        eScript.bodyParts.gameObject.SetActive(state);
    }
    public void BodyParts_SetActive_False()
    {
        BodyParts_SetActive(false);
    }

    /// <summary>
    /// Stops any flash and tint, then picks the colour: Stun, Melee and NonBlockableMelee map to
    /// their fields; Ranged uses the non-blockable colour for shotgun enemies and the AlphaShotgun
    /// boss, otherwise the ranged colour; other types flash white.
    /// </summary>
    public void ColorFlash(ColorFlashTypes type)
    {
        if(colorFlashCoroutine != null)
        {
            StopCoroutine(colorFlashCoroutine);
            colorFlashCoroutine = null;
        }
        if (spriteEffectCoroutine != null)
        {
            StopCoroutine(spriteEffectCoroutine);
            spriteEffectCoroutine = null;
        }

        curColorFlashType = type;
        Color color = new Color(1f, 1f, 1f);
        if (type == ColorFlashTypes.Stun)
        {
            color = stunColor;
        }
        else if (type == ColorFlashTypes.Melee)
        {
            color = meleeColor;
        }
        else if (type == ColorFlashTypes.NonBlockableMelee)
        {
            color = nonBlockableMeleeColor;
        }
        else if (type == ColorFlashTypes.Ranged)
        {
            if(eScript.type == EnemyType.Shotgun || eScript.type == EnemyType.ShotgunSpeedy || eScript.bossType == BossType.AlphaShotgun)
            {
                color = nonBlockableMeleeColor;
            }
            else
            {
                color = rangedColor;
            }
        }
        
        // Only attack flashes update lastColor and the small warning, so a stun flash leaves the
        // warning colour untouched.
        if(type == ColorFlashTypes.Melee || type == ColorFlashTypes.NonBlockableMelee || type == ColorFlashTypes.Ranged)
        {
            lastColor = color;
            eScript.eCanvas.imgWarningSmallFill.color = lastColor;
            WarningSmall(true);
        }
        colorFlashCoroutine = StartCoroutine(ColorFlashCoroutine(color, flashChangeTime));
    }
    /// <summary>
    /// Toggles every changeTime: if the overlay differs from the colour it is set and shown,
    /// otherwise hidden and reset to white; with 0.1 it is on at 0, off at 0.1, on at 0.2, until
    /// stopped.
    /// </summary>
    private IEnumerator ColorFlashCoroutine(Color color, float changeTime)
    {
        float curTime = 0f;
        while (true)
        {
            if (eScript.sColoredRenderer.color != color)
            {
                eScript.sColoredRenderer.color = color;
                ColoredSpriteStatus(true);
            }
            else
            {
                ColoredSpriteStatus(false);
                eScript.sColoredRenderer.color = new Color(1f, 1f, 1f);
            }

            yield return new WaitForSecondsRealtime(changeTime);
            curTime += changeTime;
        }
    }
    /// <summary>
    /// Cancels only a flash of the matching type, so ending a stun does not cancel an attack flash
    /// started after it.
    /// </summary>
    public void DisableColorFlash(ColorFlashTypes type)
    {
        if(curColorFlashType == type)
        {
            if (colorFlashCoroutine != null)
            {
                StopCoroutine(colorFlashCoroutine);
                colorFlashCoroutine = null;
                ColoredSpriteStatus(false);
                eScript.sColoredRenderer.color = new Color(1f, 1f, 1f);
            }
        }
    }
    /// <summary>
    /// Unconditional: resets the overlay even when no flash is running.
    /// </summary>
    public void DisableColorFlash()
    {
        if (colorFlashCoroutine != null)
        {
            StopCoroutine(colorFlashCoroutine);
            colorFlashCoroutine = null;
        }
        ColoredSpriteStatus(false);
        eScript.sColoredRenderer.color = new Color(1f, 1f, 1f);
    }
    private void ColoredSpriteStatus(bool status)
    {
        eScript.sColoredRenderer.gameObject.SetActive(status);
    }

    /// <summary>
    /// Clears the sprite, flash, warning and every canvas effect when an attack presentation must
    /// vanish at once.
    /// </summary>
    public void DisableAttackAnimations()
    {
        SetInitials();

        eScript.sRenderer.sprite = null;
        DisableColorFlash();
        Warning(false);
        eScript.eCanvas.ClearEffect();
    }

    /// <summary>
    /// speedUp of 1 or more applies the difficulty-scaled prep multiplier of the active attack; 0
    /// returns the animator speed to 1.
    /// </summary>
    private void ChangeMeleePreperationSpeed(int speedUp)
    {
        float speed = 1f;

        if (speedUp >= 1)
        {
            speed = DifficultyValues.Calculate_EnemyAttackPrepAnimMultiplier(eScript.attackController.activeAttackDetail.attackPreparationAnimMultiplier);
        }

        eScript.anim.SetFloat("anim_speed", speed);
    }

    /// <summary>
    /// Same behaviour as the melee variant, writing the same "anim_speed" parameter.
    /// </summary>
    private void ChangeFirePreperationSpeed(int speedUp)
    {
        float speed = 1f;
        if (speedUp >= 1)
        {
            speed = DifficultyValues.Calculate_EnemyAttackPrepAnimMultiplier(eScript.attackController.activeAttackDetail.attackPreparationAnimMultiplier);
        }

        eScript.anim.SetFloat("anim_speed", speed);
    }
    /// <summary>
    /// Shakes the camera only when the active attack defines a positive duration.
    /// </summary>
    public void PlayAttackCustomShake()
    {
        EnemyAttackDetail details = eScript.attackController.GetActiveAttackDetail();
        if(details.customShakeDuration > 0f)
        {
            eScript.sceneController.camShakeScript.ShakeIt(details.customShakeDuration, details.customShakeAmount, details.customShakeDirection);
        }
    }

    /// <summary>
    /// Same facing test as ShowWarning, but against the scene's player and with an instant flip.
    /// </summary>
    private void CheckFlipByPlayer()
    {
        if (((eScript.sceneController.player.transform.position.x) > eScript.transform.position.x && (eScript.transform.localScale.x) < 0) ||
            ((eScript.sceneController.player.transform.position.x) < eScript.transform.position.x && (eScript.transform.localScale.x) > 0))
        {
            eScript.InstantFlip();
        }
    }

    private void DestroyParent()
    {
        eScript.Destroy(false, false);
    }

    /// <summary>
    /// Writes health and refreshes the health bar in one step so the two stay in step.
    /// </summary>
    public void Health_Change(float newHealth)
    {
        eScript.health = newHealth;
        eScript.eCanvas.Health_Update();
    }

    #region Reflection
    public void Reflection_Set(bool state)
    {
        reflection.gameObject.SetActive(state);
    }
    public void Reflection_Enable()
    {
        Reflection_Set(true);
    }
    public void Reflection_Disable()
    {
        Reflection_Set(false);
    }
    #endregion

    #region Dodge
    public void DodgeState(bool state)
    {
        if (state)
        {
            eScript.sRenderer.material = eScript.sceneController.spriteDiffuseBleakAlpha;
            Warning(false);
        }
        else
        {
            eScript.sRenderer.material = eScript.sceneController.spriteDiffuse;
        }
    }
    #endregion

    #region Duck
    public void Duck()
    {
        eScript.Duck();
    }
    public void GetUpFromDuck()
    {
        eScript.GetUpFromDuck();
    }
    #endregion

    #region Stun
    /// <summary>
    /// Spawns the stun effect once at the head and parents it there so it follows; repeated calls
    /// reuse it but still set the animator bool, canvas effect and stun flash.
    /// </summary>
    public void StunEffect_Activate()
    {
        if (effectStunObj == null)
        {
            int dir = (eScript.transform.localScale.x < 0f) ? -1 : 1;
            Vector3 pos = eScript.bodyParts.GetPos_Head();

            effectStunObj = eScript.sceneController.objectPool.GetObj_Effect(EffectType.Stun, dir, pos.x, pos.y, pos.z);
            effectStunObj.transform.SetParent(eScript.bodyParts.GetTransform_Head());
        }

        eScript.anim.SetBool("stun", true);
        eScript.eCanvas.ApplyEffect(EffectTypes.Stun);

        ColorFlash(ColorFlashTypes.Stun);
    }
    /// <summary>
    /// Without a spawned effect nothing is reset, including the animator bool and the stun flash.
    /// </summary>
    public void StunEffect_Disable()
    {
        if (effectStunObj == null)
        {
            return;
        }

        eScript.anim.SetBool("stun", false);
        effectStunObj.GetComponent<EffectAnimation>().ToObjectPool();
        effectStunObj = null;
        eScript.eCanvas.ClearEffect(EffectTypes.Stun);

        DisableColorFlash(ColorFlashTypes.Stun);
    }
    public void Stun_CustomIncreaseMultiplier_Reset()
    {
        eScript.Stun_CustomIncreaseMultiplier_Reset();
    }
    #endregion

    #region Shield
    /// <summary>
    /// A zero vector means no duck override for that property, so the current value stays.
    /// </summary>
    public void Shield_Size_Duck()
    {
        if (eScript.eShield.spritePos_Duck != Vector3.zero)
        {
            eScript.eShield.LocalPos_Set(eScript.eShield.spritePos_Duck);
        }

        if (eScript.eShield.spriteScale_Duck != Vector3.zero)
        {
            eScript.eShield.LocalScale_Set(eScript.eShield.spriteScale_Duck);
        }
    }
    /// <summary>
    /// Writes only the values that differ from the defaults.
    /// </summary>
    public void Shield_Size_Reset()
    {
        if (eScript.eShield.transform.localPosition != eScript.eShield.spritePos_Default)
        {
            eScript.eShield.LocalPos_Set(eScript.eShield.spritePos_Default);
        }

        if (eScript.eShield.transform.localScale != eScript.eShield.spriteScale_Default)
        {
            eScript.eShield.LocalScale_Set(eScript.eShield.spriteScale_Default);
        }
    }
    #endregion

    #region SetBool
    public void SetAnim_Bool(string key, bool state)
    {
        eScript.anim.SetBool(key, state);
    }
    public void SetAnim_Bool_ToTrue(string key)
    {
        SetAnim_Bool(key, true);
    }
    public void SetAnim_Bool_ToFalse(string key)
    {
        SetAnim_Bool(key, false);
    }
    #endregion

    #region Attack
    /// <summary>
    /// Unlike PlayAttackCustomShake, shakes with the looked-up attack's values without checking its
    /// duration.
    /// </summary>
    public void ApplyCustomShakeOfAttack(string attackID)
    {
        EnemyAttackDetail details = eScript.attackController.GetAttackDetailFromID(attackID);
        eScript.sceneController.camShakeScript.ShakeIt(details.customShakeDuration, details.customShakeAmount, details.customShakeDirection);
    }
    #endregion

    #region Explode
    void ExplodeBegin()
    {
        eScript.explode.ExplodeBegin();
    }
    void Explode()
    {
        eScript.explode.ExplodeEnd(true);
    }
    #endregion

    #region SpriteRemnant
    /// <summary>
    /// Prefabs without a remnant component skip these calls through the null-conditional.
    /// </summary>
    public void SpriteRemnant_Start()
    {
        spriteRemnant?.Coroutine_SpriteRemnant_Start();
    }
    public void SpriteRemnant_Stop()
    {
        spriteRemnant?.Coroutine_SpriteRemnant_ExitGradually();
    }
    public void SpriteRemnant_StopInstantly()
    {
        spriteRemnant?.Coroutine_SpriteRemnant_DisableInstantly();
    }
    #endregion

    /// <summary>
    /// Guards let talk events run before the enemy or its animator is set.
    /// </summary>
    public void Anim_TalkStart()
    {
        if(eScript == null)
        {
            return;
        }
        if (eScript.anim == null)
        {
            return;
        }

        eScript.anim.SetBool("talk", true);
    }
    public void Anim_TalkEnd()
    {
        if (eScript == null)
        {
            return;
        }
        if (eScript.anim == null)
        {
            return;
        }

        eScript.anim.SetBool("talk", false);
    }

    #region BloodSpills
    /// <summary>
    /// Each configured spill creates its blood once per call.
    /// </summary>
    public void BloodSpills_Create()
    {
        foreach (BloodSpill_Custom spill in listBloodSpills)
        {
            spill.CreateBloodSpill();
        }
    }
    #endregion

    #region Effect
    public void Effect_Set_Poison(bool state)
    {
        effectPoison.gameObject.SetActive(state);
    }
    #endregion

    #region Sound
    public void Sound_BeforeAttack()
    {
        eScript.sceneController.soundScript.PlayEnemyBeforeAttack(eScript.transform.position);
    }
    public void Sound_MeleeSwing()
    {
        eScript.sceneController.soundScript.Play_Enemy_MeleeSwing(eScript.transform.position);
    }
    public void Sound_MeleeSwing_Kick()
    {
        eScript.sceneController.soundScript.Play_Enemy_MeleeSwing_Kick(eScript.transform.position);
    }
    /// <summary>
    /// Gun sounds play at this object's position rather than the enemy root's.
    /// </summary>
    public void Sound_PistolFire()
    {
        eScript.sceneController.soundScript.PlayPistolFire(transform.position, false);
    }
    public void Sound_ShotgunFire()
    {
        eScript.sceneController.soundScript.PlayShotgunFire(transform.position, false);
    }
    public void Sound_RevolverFire()
    {
        eScript.sceneController.soundScript.PlayRevolverFire(transform.position, false);
    }
    public void Sound_LaserFire()
    {
        eScript.sceneController.soundScript.Play_LaserFire(transform.position);
    }
    /// <summary>
    /// Attached to the sound parent and stored so they can be stopped early.
    /// </summary>
    public void Sound_Boomer_ExplodePrepare()
    {
        listSoundInstances.Add(eScript.sceneController.soundScript.Play_EnemyBoomer_ExplodePrepare(eScript.soundParent.gameObject));
    }
    public void Sound_Boomer_ExplodeWarning()
    {
        listSoundInstances.Add(eScript.sceneController.soundScript.Play_EnemyBoomer_ExplodeWarning(eScript.soundParent.gameObject));
    }
    /// <summary>
    /// Stops every stored instance and empties the list so none is stopped twice.
    /// </summary>
    public void Sound_StopSoundInstances()
    {
        foreach(FMOD.Studio.EventInstance instance in listSoundInstances)
        {
            eScript.sceneController.soundScript.StopEventInstance(instance);
        }
        listSoundInstances.Clear();
    }
    #endregion
}
