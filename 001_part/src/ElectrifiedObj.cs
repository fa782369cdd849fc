/*
 * Runs a hazard that switches between an electrified state and an off state, turning its trigger
 * collider, sprite, light, animator, looping sound and linked objects on or off together.
 * Switching on goes through ElectricOn_Start, which either applies the on state at once or first
 * runs a warning coroutine. ElectricOff cancels any pending warning and reverses the on state. An
 * optional timing coroutine alternates the two states, and ElectricToggle pauses or resumes it
 * through timingOn_currentState. While on, player or enemy contacts take damage, hit effects and
 * sound, flip linked moving objects, and go into a cooldown list that blocks repeated hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// put this script on electric objects.
public class ElectrifiedObj : MonoBehaviour
{
    [Header("Detail")]
    public bool active;
    /// <summary>
    /// When true, switching on shows the warning animation for warnBeforeElectric_Time seconds
    /// before the collider is enabled.
    /// </summary>
    [SerializeField] bool warnBeforeElectric;
    [SerializeField][Tooltip("Hitbox won't be activated.")] bool onlyVisual;
    [SerializeField][Tooltip("Show visuals on enable, even if electric is not enabled.")] bool showVisualsOnEnable;
    [SerializeField][Tooltip("Sprite will be visible")] bool showSprite;
    [SerializeField][Tooltip("Can player dodge from electric?")] bool dodgeable;
    /// <summary>
    /// When false, a hit object stays in the cooldown list until ClearDamagedObjList runs on enable
    /// or disable, so it is hit once per enable.
    /// </summary>
    [SerializeField] bool damageWithCooldown;
    [SerializeField] bool collideWithPlayer;
    /// <summary>
    /// When true, ElectricOff shows the deactive sprite no matter what the timing state is.
    /// </summary>
    [SerializeField] bool useDeactiveSpriteWhileOff_NoCondition;

    [Header("Timings")]
    [SerializeField] bool timingOn;
    /// <summary>
    /// Set true whenever the timing coroutine starts and flipped by ElectricToggle; ElectricOn
    /// reads it to decide whether to resume the cycle.
    /// </summary>
    bool timingOn_currentState;
    /// <summary>
    /// Seconds the on state lasts in the timing cycle; zero keeps it on, and the coroutine checks
    /// again every half second.
    /// </summary>
    [SerializeField][Range(0f, 10f)] float timeBeforeOff;
    [SerializeField][Range(0f, 10f)] float timeBeforeOn;

    [Header("Connected Obj")]
    [SerializeField] List<GameObject> listDisableOnElectric;
    [SerializeField] List<MovingObject> listMovingObj;
    [SerializeField] UnityEvent event_ElectricOn;
    [SerializeField] UnityEvent event_ElectricOff;

    [Header("Damage")]
    [SerializeField] float damage = 50;

    [Header("Feedback")]
    [SerializeField] Vector2 forceOnElectric;
    [SerializeField] bool enable_forceOnElectric = false;
    [SerializeField][Tooltip("Use forceOnElectric to player instead of damage fore.")] bool enable_forceOnElectricValue_ForPlayer = false;

    [Header("Audio")]
    [SerializeField] bool soundOn;
    [SerializeField] bool damageSoundOn;
    [SerializeField] bool electricOffSoundOn;

    [Header("Component")]
    [SerializeField] Light light;
    [SerializeField] SoundParent soundParent;
    [SerializeField] SpriteRenderer animDeactiveSprite;

    /// <summary>
    /// Checked with isValid in ElectricOn, so a repeated switch-on does not start a second looping
    /// sound.
    /// </summary>
    FMOD.Studio.EventInstance soundInstance_ElectricOn;
    float warnBeforeElectric_Time = 1f;

    /// <summary>
    /// Non-null while a warning is pending; ElectricOn_Start uses it to refuse a second warning.
    /// </summary>
    Coroutine coroutine_electricOn;
    Coroutine coroutine_timedElectric;
    /// <summary>
    /// Recently hit objects; OnTrigger ignores anything in this list.
    /// </summary>
    List<GameObject> listDamageCooldownObj = new List<GameObject>();
    float dealDamageCooldownTime = 0.5f;

    BoxCollider2D coll;
    SpriteRenderer sRenderer;
    Animator anim;
    SceneController sceneController;


    private void Awake()
    {
        SetInitials();
    }
    /// <summary>
    /// Caches the scene controller and then this object's components, returning at once if the
    /// controller is already cached, so components are fetched only on the first call.
    /// </summary>
    private void SetInitials()
    {
        // init - 1
        if (sceneController != null) { return; }
        // Needs an object tagged MainCameraParent that carries a SceneController.
        GameObject cameraHolder = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraHolder.GetComponent<SceneController>();

        // init - 2
        if (coll != null) { return; }
        coll = GetComponent<BoxCollider2D>();
        sRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }

    // lightning cloth enable
    private void OnEnable()
    {
        SetInitials();
        // Clearing lets objects that were on cooldown at the last disable be hit again at once.
        ClearDamagedObjList();

        if (active)
        {
            ElectricOn_Start();
        }
        else
        {
            // With active already false this only cancels a pending warning and returns, so the
            // visuals are not reset before the optional visual-only display below.
            ElectricOff();

            // for showing visual only
            if (showVisualsOnEnable == true)
            {
                if (showSprite == true)
                {
                    sRenderer.enabled = true;
                }
                light.gameObject.SetActive(true);
            }
        }

        // activate toggle if timing on
        if (timingOn == true)
        {
            // Coroutine_TimedElectric sets timingOn_currentState to true, so the cycle resumes on
            // every enable, even after ElectricToggle paused it.
            coroutine_timedElectric = StartCoroutine(Coroutine_TimedElectric());
        }
    }
    private void OnDisable()
    {
        ClearDamagedObjList();
        // A warning stopped by the disable is started again on enable, since active stays true.
        coroutine_electricOn = null;

        if (soundOn == true)
        {
            // The on-sound is stopped here, and ElectricOn starts it again on the next switch-on.
            sceneController.soundScript.StopEventInstance(soundInstance_ElectricOn);
        }
    }

    // electric toggle
    public void ElectricToggle()
    {
        // closing
        if (timingOn == true)
        {
            // With timing, a toggle pauses the cycle if it was running and resumes it if it was
            // paused.
            Coroutine_TimedElectric_Stop();

            // if on state, then abort waiting
            if (timingOn_currentState == true)
            {
                // Forcing active to true makes the branch below call ElectricOff, so pausing
                // always ends in the off state, even between pulses or during a warning.
                active = true;
                ElectricOn_Stop();
            }

            // change state
            timingOn_currentState = !timingOn_currentState;
        }

        // -----------

        // off now
        if (active == true)
        {
            ElectricOff();
        }
        // on now
        else
        {
            ElectricOn_Start();
        }

        // activate toggle again
        if (timingOn == true && timingOn_currentState == true)
        {
            // The start call is guarded, so if ElectricOn already restarted the cycle this does
            // nothing.
            Coroutine_TimedElectric_Start();
        }
    }

    //
    // part - Electric On
    //
    public void ElectricOn_Start()
    {
        if (warnBeforeElectric == true)
        {
            // A coroutine cannot start on an inactive object, so the request is dropped and active
            // keeps its old value.
            if (gameObject.activeInHierarchy == false) { return; }
            // A pending warning is not restarted, so repeated calls do not lengthen the delay.
            if (coroutine_electricOn != null) { return; }

            coroutine_electricOn = StartCoroutine(Coroutine_ElectricOn());
        }
        else
        {
            ElectricOn();
        }
    }
    private void ElectricOn_Stop()
    {
        if (coroutine_electricOn == null) { return; }

        StopCoroutine(coroutine_electricOn);
        coroutine_electricOn = null;
    }
    IEnumerator Coroutine_ElectricOn()
    {
        // StartCoroutine runs up to the first yield at once, so active is true during the warning.
        // The timing coroutine then counts the warning as on-time: with timeBeforeOff 3, the
        // hazard is truly electrified for about 2 seconds.
        active = true;
        animDeactiveSprite.enabled = false;

        // start warning anim
        anim.SetTrigger("warning");

        // for blinking
        if (showSprite == true)
        {
            sRenderer.enabled = true;
        }
        light.gameObject.SetActive(true);

        // ---

        yield return new WaitForSeconds(warnBeforeElectric_Time);

        ElectricOn();
        // Cleared only after the warning finishes, so a later ElectricOn_Start can warn again.
        coroutine_electricOn = null;
    }
    void ElectricOn()
    {
        active = true;

        // disable connected objects
        foreach (GameObject obj in listDisableOnElectric)
        {
            if (obj == null) { continue; }
            
            obj.SetActive(false);
        }

        // invoke event
        event_ElectricOn?.Invoke();

        // ---

        animDeactiveSprite.enabled = false;
        anim.SetBool("electric_on", true);

        // for blinking
        if (showSprite == true)
        {
            sRenderer.enabled = true;
        }

        // if visual only, then don't enable collider 2d
        if (onlyVisual == true)
        {
            // The collider is turned off rather than left as it was, so a visual-only hazard never
            // triggers damage.
            coll.enabled = false;
        }
        else
        {
            coll.enabled = true;
        }

        light.gameObject.SetActive(true);

        // only on electric on
        if (soundOn == true)
        {
            sceneController.SetInitials();
            // An instance that is still valid keeps playing; only an invalid handle gets a new
            // sound.
            if (soundInstance_ElectricOn.isValid() == false)
            {
                soundInstance_ElectricOn = sceneController.soundScript.Play_ElectricOn(soundParent.gameObject);
            }
        }

        // activate toggle again
        if (timingOn_currentState == true)
        {
            // Resumes the paused or finished cycle after a direct switch-on; the start is guarded
            // against duplicates.
            Coroutine_TimedElectric_Start();
        }
    }

    //
    // part - Electric Off
    //
    public void ElectricOff()
    {
        // Stopping first means a pending warning never completes after an off, even when the early
        // return below runs.
        ElectricOn_Stop();

        // A second ElectricOff call in a row does nothing beyond cancelling the warning.
        if (active == false) { return; }
        active = false;

        // activate back connected objects
        foreach (GameObject obj in listDisableOnElectric)
        {
            if (obj == null) { continue; }

            obj.SetActive(true);
        }

        // ---

        ElectricOn_Stop();

        // invoke event
        event_ElectricOff?.Invoke();

        // ---

        // sometimes different timing object must look on
        // ex: lazer barrier (look on on timingon time too)
        // deactive sprite is shown if forced, or while timing is on and its state is on.
        if (useDeactiveSpriteWhileOff_NoCondition == false && (timingOn == false || timingOn_currentState == false))
        {
            animDeactiveSprite.enabled = false;
        }
        else
        {
            animDeactiveSprite.enabled = true;
        }

        // ---

        anim.SetBool("electric_on", false);
        sRenderer.enabled = false;
        coll.enabled = false;
        light.gameObject.SetActive(false);

        if (soundOn == true)
        {
            sceneController.soundScript.StopEventInstance(soundInstance_ElectricOn);
        }
        if (soundOn == true && electricOffSoundOn == true)
        {
            // No off sound is played while the scene controller reports scene start.
            if (sceneController.IsAtSceneStart() == false)
            {
                // sound
                sceneController.soundScript.Play_ElectricOff(transform.position);
            }

        }
    }

    //
    // part - Timing
    //
    public void Coroutine_TimedElectric_Start()
    {
        // At most one timing coroutine is tracked through this guard.
        if (coroutine_timedElectric != null) { return; }
        coroutine_timedElectric = StartCoroutine(Coroutine_TimedElectric());
    }
    public void Coroutine_TimedElectric_Stop()
    {
        if (coroutine_timedElectric == null) { return; }

        StopCoroutine(coroutine_timedElectric);
        coroutine_timedElectric = null;
    }
    IEnumerator Coroutine_TimedElectric()
    {
        // Loops without end and reads active at the start of each round, so outside toggles decide
        // which timer comes next. Example without warning: timeBeforeOff 2 and timeBeforeOn 3 give
        // 2 s on and 3 s off, repeated.
        timingOn_currentState = true;
        while (true)
        {
            if (active == true)
            {
                // don't need to off after timer, aka timeout.
                if (timeBeforeOff <= 0)
                {
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }

                yield return new WaitForSeconds(timeBeforeOff);
                ElectricOff();
            }
            else
            {
                // don't need to off after timer, aka timeout.
                if (timeBeforeOn <= 0)
                {
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }

                yield return new WaitForSeconds(timeBeforeOn);
                // Goes through ElectricOn_Start, so a configured warning also runs in timed
                // cycles.
                ElectricOn_Start();
            }
        }
    }

    // don't emmidiately deal damage to same object again
    // it creates buggy control flow for player, especially
    void Start_DealDamageCooldown(GameObject damagedObj)
    {
        // The Contains check avoids duplicates, so a single Remove later clears the object.
        if (listDamageCooldownObj.Contains(damagedObj) == false)
        {
            listDamageCooldownObj.Add(damagedObj);
        }

        // if damaging with cooldown
        if (damageWithCooldown == true && gameObject.activeInHierarchy == true)
        {
            // Skipped on an inactive object because the coroutine could not start; the object then
            // stays listed until the list is cleared.
            StartCoroutine(Coroutine_DealDamageCooldown(damagedObj));
        }
    }
    IEnumerator Coroutine_DealDamageCooldown(GameObject damagedObj)
    {
        yield return new WaitForSeconds(dealDamageCooldownTime);

        // The entry may already be gone if ClearDamagedObjList ran during the wait.
        if (listDamageCooldownObj.Contains(damagedObj) == true)
        {
            listDamageCooldownObj.Remove(damagedObj);
        }
    }

    // method - close and reverse moving objs
    void MovingObjToggle(Vector3 collidedObjPos)
    {
        // A waiting object is released without reversing. Otherwise, with the hazard at x 3 and
        // speed 2: a hit at x 1 leaves it as it is, and a hit at x 5 reverses it to -2.
        foreach (MovingObject movingObject in listMovingObj)
        {
            if (movingObject == null) { continue; }

            // block only that side where electric object pushes
            // don't block elsewhere

            // inside wait is true.
            // start it
            if(movingObject.wait == true)
            {
                movingObject.wait = false;
                continue;
            }

            // collided with right
            // can't move to other direction
            else if(movingObject.speed > 0 && collidedObjPos.x < transform.position.x)
            {
                continue;
            }

            // collided with left
            // can't move to other direction
            else if (movingObject.speed < 0 && collidedObjPos.x > transform.position.x)
            {
                continue;
            }

            // if not early continued, set moving obj toggle
            // to negative. And change its direction
            movingObject.speed *= -1;
            // Plays once for each object that is reversed.
            Sound_Play_Electric_DirectionChange();
        }
    }

    // ----

    // object damage check
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        OnTrigger(_coll);
    }
    private void OnTriggerStay2D(Collider2D _coll)
    {
        // Stay also calls the handler, so ongoing contact keeps hitting as soon as the cooldown
        // list lets it through.
        OnTrigger(_coll);
    }
    void OnTrigger(Collider2D _coll)
    {
        // ---
        // ---

        // player - check (layer 8 is player)

        if (_coll.gameObject.layer == (int)LayerList.playerLayer)
        {
            // Only objects tagged Player on the player layer count.
            if (_coll.gameObject.CompareTag("Player") == false)
            {
                return;
            }

            if (collideWithPlayer == false)
            {
                return;
            }
        }

        // enemy - dodge check (layer 11 is enemy)
        else if (_coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            if (_coll.gameObject.CompareTag("Enemy") == false)
            {
                return;
            }
            // Enemies are checked against their own dodge flag below.
        }
        else
        {
            // Any other layer is ignored.
            return;
        }

        // ---
        // ---

        if (listDamageCooldownObj.Contains(_coll.gameObject) == true)
        {
            // This return keeps OnTriggerStay2D from hitting on every physics step.
            return;
        }
        
        


        //
        // part - start actions on layer
        //

        // player
        if (_coll.gameObject.layer == (int)LayerList.playerLayer)
        {
            // A dodge returns before the cooldown and the moving-object flip, so the player is
            // checked again on the next contact.
            if (dodgeable == true && sceneController.pScript.dodgeMove == true)
            {
                return;
            }

            // damage visual effect

            if (damageSoundOn == true)
            {
                CreateHitEffect(sceneController.pScript.effectOnChar);
            }
            else
            {
                CreateHitEffect_Blood(sceneController.pScript);
            }
            
            // player - damage and knockback

            float knockbackVal = damage;

            // Knockback sources: force disabled gives 0; force enabled gives damage, 50 by
            // default; both flags give forceOnElectric.x.
            if (enable_forceOnElectric == false)
            {
                knockbackVal = 0f;
            }
            else if (enable_forceOnElectricValue_ForPlayer == true)
            {
                knockbackVal = forceOnElectric.x;
            }

            if (damageSoundOn == true)
            {
                // damageSoundOn also picks the damage type and the effect above, electric or
                // default.
                sceneController.pScript.Damage(damage, DamageType.Electric);
            }
            else
            {
                sceneController.pScript.Damage(damage, DamageType.Default);
            }

            sceneController.pScript.HitElectric(gameObject, knockbackVal);
        }

        // enemy
        else if (_coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            // The enemy layer plus the Enemy tag is taken to mean an Enemy component is present.
            Enemy eScript = _coll.GetComponent<Enemy>();

            if (dodgeable == true && eScript.dodgeMove == true)
            {
                return;
            }

            // damage visual effect

            if (damageSoundOn == true)
            {
                CreateHitEffect(eScript.effectOnChar);
            }
            else
            {
                CreateHitEffect_Blood(eScript);
            }

            // cancel currect actions on enemy
            if (eScript.exploding == false)
            {
                // Exploding enemies keep their current actions.
                eScript.CancelActions_WithStop();
            }

            // electric damage

            float damageToApply = eScript.eShield.GetAfterShieldDamage_WithoutDamagingShield(damage);

            // super force on boss! don't apply it
            Vector2 forceToApply = forceOnElectric;
            if (eScript.type == EnemyType.Boss && eScript.bossType == BossType.GravityAnomaly)
            {
                forceToApply = Vector2.zero;
            }

            // Full damage goes to BlastDamage, while the after-shield value goes to stamina.
            eScript.BlastDamage(damage, transform.position, forceToApply, true, true);
            eScript.StaminaDamage(damageToApply);

            // combo increase

            sceneController.comboController.ComboIncrease(ComboType.EnvironmentalHit, 0f);
            // Health is read after the damage calls, so a killing hit counts toward the
            // achievement.
            if (eScript.health <= 0)
            {
                AchievementManager.Achievement_CachedProgress_Increase(AchievementID.EnvironmentalKill,
                    AchievementID.EnvironmentalKill_Progress, AchievementID.EnvironmentalKill_ProgressGoal, 1);
            }

            // sound  method

            if (damageSoundOn == true)
            {
                sceneController.soundScript.Play_EnemyDamaged_Electric(_coll.transform.position);
            }
            else
            {
                sceneController.soundScript.Play_EnemyDamaged(_coll.transform.position);
            }
        }

        // -----------

        MovingObjToggle(_coll.transform.position);
        // Runs for every player or enemy hit that passed all checks above.
        Start_DealDamageCooldown(_coll.gameObject);
    }
    public void ClearDamagedObjList()
    {
        listDamageCooldownObj.Clear();
    }

    // -----------
    // -----------

    void CreateHitEffect(EffectOnChar effectOnChar)
    {
        // Characters without an effect anchor get no hit effect.
        if (effectOnChar == null) { return; }

        // play effect
        GameObject hitEffect = sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1,
            effectOnChar.transform.position.x, effectOnChar.transform.position.y, -5.9f);

        effectOnChar.Add_DetachOnDisable(hitEffect);
    }
    void CreateHitEffect_Blood(Character character)
    {
        // Direction is 1 when the character's x scale is negative and -1 otherwise; damage is
        // passed truncated to an int.
        sceneController.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180,
            character.transform.localScale.x < 0 ? 1 : -1, character.transform.position.x,
            character.transform.position.y + 0.5f, (int)damage);
    }

    // ----------

    public void Sound_Play_Electric_On()
    {
        if (soundOn == false) { return; }
        // Uses the enemy electric-damage sound at this object's position.
        sceneController.soundScript.Play_EnemyDamaged_Electric(transform.position);
    }
    public void Sound_Play_Electric_DirectionChange()
    {
        if (soundOn == false) { return; }
        sceneController.soundScript.Play_Electric_DirectionChange(transform.position);
    }
}
