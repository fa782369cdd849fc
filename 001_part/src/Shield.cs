/*
 * Runs the player's shield: it opens and closes the shield collider, tracks whether a contact
 * counts as a parry or a block, and plays the feedback for each kind of contact. That feedback
 * covers sound, slow motion, camera zoom and shake, sparks, rumble and pushback. OpenShield turns
 * on parryActive, and CloseParry can clear it while the shield stays up, so a later contact can be
 * handled as a block. CheckParryActive exposes that flag to other code. CloseShield starts a
 * real-time cooldown before canShieldAgain turns true again. Slow motion writes Time.timeScale
 * directly, only one slow-time coroutine runs at a time, and timeScale goes back to 1 only when
 * the UI is not paused.
 */
using System.Collections;
using UnityEngine;

public class Shield : MonoBehaviour
{
    /// <summary>
    /// Chooses which group of slow-time, zoom and shake settings SlowTimeEffect passes to its
    /// coroutine.
    /// </summary>
    public enum ShieldContactType
    {
        Block = 0,
        Parry = 1,
    }
    [SerializeField] private SpriteRenderer sRenderer;

    [Header("Health")]
    public float damageToPlayer;

    [Header("Upgrade")]
    [HideInInspector] public float parryMultiplier = 1f;
    [HideInInspector] public float parryElectricDamage = 5f;
    [HideInInspector] public Vector2 parryElectricForce = new Vector2(5f, 1f);

    [Header("Parry")]
    public GameObject parryEffect;
    /// <summary>
    /// True from OpenShield until CloseParry runs, either directly or through CloseShield.
    /// </summary>
    public bool parryActive;
    public float parryEffectTime;
    /// <summary>
    /// Written straight to Time.timeScale for the slow-time effect, so 0.2 makes game time run at a
    /// fifth of normal speed; the length is counted in real seconds.
    /// </summary>
    public float parrySlowTimeValue;
    public float parrySlowTimeLength;
    /// <summary>
    /// Added to the camera's default unit size while the slow-time effect is running.
    /// </summary>
    public float parryZoomDiff;
    [Range(0f, 0.5f)] public float parryShakeDuration;
    [Range(0f, 0.5f)] public float parryShakeAmount;
    [Range(0f, 1f)] public float parryZoomDuration;
    /// <summary>
    /// Reset to 0 by every OpenShield and raised by every Parry, so only the first parry in one
    /// opening fires the parry animation trigger and the canvas parry.
    /// </summary>
    [HideInInspector] public int parryCount;

    [Header("Block")]
    public float blockSlowTimeValue;
    public float blockSlowTimeLength;
    public float blockZoomDiff;
    [Range(0f, 0.5f)] public float blockShakeDuration;
    [Range(0f, 0.5f)] public float blockShakeAmount;
    [Range(0f, 1f)] public float blockZoomDuration;

    [Header("Others")]
    public bool shieldOpen;
    public float staminaDamage;
    /// <summary>
    /// Scales the pushback in Defence: 20 damage times 0.5 gives a force of -10.
    /// </summary>
    [Range(0f, 1f)] public float damageForceMultiplier;
    [SerializeField] [Range(0f, 100f)] private float shieldDisableEffectPercent;
    [SerializeField] [Range(0f, 2f)] private float shieldCooldown;
    public float bulletPosDiffX;
    [HideInInspector] public bool parryElectric;

    [HideInInspector] public bool shieldAnimStatus;
    /// <summary>
    /// False from OpenShield until ShieldCooldown finishes, or until CloseShield runs with a
    /// cooldown of 0, or until OnDisable.
    /// </summary>
    [HideInInspector] public bool canShieldAgain;
    /// <summary>
    /// True for 0.25 scaled seconds after Coroutine_ShieldAttackTimeWindow_Start is called.
    /// </summary>
    private bool attackWindowActive;
    private bool shieldBroken;

    /// <summary>
    /// Kept so that CloseShield can stop the opening sound that OpenShield started.
    /// </summary>
    private FMOD.Studio.EventInstance soundInstance_ShieldOpen;
    private Coroutine shieldEffectCoroutine;
    private Coroutine shieldSlowTimeCoroutine;
    private Coroutine shieldCooldownCoroutine;
    private Coroutine coroutine_shieldAttackTimeWindow;

    [HideInInspector] public BoxCollider2D coll;

    private Player pScript;
    private SceneController sceneController;

    /// <summary>
    /// The SceneController must be found before UpdateWithUpgradeData runs, because that method
    /// reads upgrade data from it.
    /// </summary>
    void Awake()
    {
        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCamera.GetComponent<SceneController>();

        pScript = GetComponentInParent<Player>();
        coll = GetComponent<BoxCollider2D>();

        canShieldAgain = true;
        shieldOpen = false;

        UpdateWithUpgradeData();
    }

    void OnDisable()
    {
        if (shieldSlowTimeCoroutine != null)
        {
            // A slow-time coroutine cut off here would never restore Time.timeScale, so it is set
            // back to 1 here unless the UI is paused.
            shieldSlowTimeCoroutine = null;
            if (pScript.uiController.paused == false)
                Time.timeScale = 1f;
        }

        // CloseShield returns at once when the shield is already closed, so calling it here is
        // harmless in that case.
        CloseShield();

        // A cooldown cannot run while inactive, so the shield is ready again when re-enabled.
        shieldCooldownCoroutine = null;
        canShieldAgain = true;
    }

    public void OpenShield()
    {
        // The collider is switched on only when the shield goes from closed to open; calling this
        // again while open still resets the parry state.
        if (shieldOpen == false)
            coll.enabled = true;

        shieldOpen = true;
        canShieldAgain = false;
        shieldAnimStatus = true;
        parryActive = true;
        parryCount = 0;

        // allowCancel is set only when the player is not dodging.
        if (pScript.dodgeMove == false)
            pScript.allowCancel = true;

        soundInstance_ShieldOpen = pScript.soundController.PlayShieldOpen(pScript.soundParent.gameObject);
    }

    public void CloseParry()
    {
        parryActive = false;
    }

    /// <summary>
    /// Closes the parry window and the collider, then starts the cooldown before the shield can be
    /// opened again.
    /// </summary>
    public void CloseShield()
    {
        if (shieldOpen == false)
            return;

        CloseParry();
        coll.enabled = false;

        pScript.allowCancel = true;
        shieldOpen = false;

        // Any running cooldown is stopped first so that only one cooldown ever sets
        // canShieldAgain.
        if (shieldCooldownCoroutine != null)
            StopCoroutine(shieldCooldownCoroutine);

        // StartCoroutine cannot run on an inactive object; OnDisable makes the shield ready instead.
        if (isActiveAndEnabled)
        {
            if (shieldCooldown > 0f)
                shieldCooldownCoroutine = StartCoroutine(ShieldCooldown());
            else
                canShieldAgain = true;
        }

        pScript.anim.SetBool("shield", false);
        // The sound controller is null-checked here, because this path also runs from OnDisable.
        if (pScript.soundController != null)
            pScript.soundController.StopEventInstance(soundInstance_ShieldOpen);
    }

    public void BreakShield()
    {
    }

    /// <summary>
    /// Block response. toShieldDamage is used only for pushback, and its sign is flipped, so 10
    /// damage with a multiplier of 0.5 gives AddForceToPlayer(-5).
    /// </summary>
    public void Defence(float toShieldDamage)
    {
        pScript.soundController.PlayShieldBlock(this.transform.position);

        SlowTimeEffect(ShieldContactType.Block);

        pScript.sceneController.camShakeScript.ShakeIt(blockShakeDuration, blockShakeAmount, Vector2.zero);

        pScript.pCanvas.ApplyEffectWithTime(EffectTypes.Block, "", 0f);

        Effect_BlockParry();

        pScript.pAnim.AddForceToPlayer(toShieldDamage * damageForceMultiplier * -1);
    }

    /// <summary>
    /// projectileParry only chooses between the bullet and melee parry effects; all other feedback
    /// is the same for both.
    /// </summary>
    public void Parry(bool projectileParry)
    {
        parryCount++;

        pScript.soundController.PlayShieldParry(this.transform.position);

        if (parryCount <= 1)
        {
            pScript.anim.SetTrigger("parry");
            pScript.pCanvas.Parry();
        }
        transform.parent.position = new Vector3(transform.parent.position.x, pScript.lastPosY, transform.parent.position.z); //Animasyon itibari ile eklendi

        // A running effect coroutine is stopped so that its delayed SetActive(false) cannot hide
        // the effect that this parry restarts.
        if (shieldEffectCoroutine != null)
        {
            StopCoroutine(shieldEffectCoroutine);
            shieldEffectCoroutine = null;
        }

        Effect_BlockParry();

        Singleton<RumbleController>.Instance.Rumble_Pulse(0.5f, 0.75f, 0.1f);

        if (projectileParry)
        {
            // The effect's world x scale, cut to an int, goes in the same slot where
            // Effect_BlockParry passes its ±1 facing value.
            pScript.sceneController.objectPool.GetObj_Effect(EffectType.ParryBulletEffect, (int)parryEffect.transform.lossyScale.x, parryEffect.transform.position.x, parryEffect.transform.position.y, -4f);
        }
        else
        {
            pScript.sceneController.objectPool.GetObj_Effect(EffectType.ParryMeleeEffect, (int)parryEffect.transform.lossyScale.x, parryEffect.transform.position.x, parryEffect.transform.position.y, -4f);
        }

        shieldEffectCoroutine = StartCoroutine(ParryEffectCoroutine());
        SlowTimeEffect(ShieldContactType.Parry);
        pScript.sceneController.camShakeScript.ShakeIt(parryShakeDuration, parryShakeAmount, Vector2.zero);
        // A successful parry adds charge to both the dodge-attack bar and the anomaly power bars.
        pScript.dodgeAttackController.BarFill_Medium();
        pScript.shieldAttackController.BarFill_Action();
        pScript.totalParryCount++;
    }

    public bool CheckParryActive()
    {
        if (parryActive)
            return true;

        return false;
    }

    /// <summary>
    /// Waits in scaled time, so slow motion stretches the effect: 0.2 seconds at a timeScale of 0.5
    /// lasts about 0.4 real seconds.
    /// </summary>
    IEnumerator ParryEffectCoroutine()
    {
        parryEffect.SetActive(true);
        yield return new WaitForSeconds(parryEffectTime);
        parryEffect.SetActive(false);

        shieldEffectCoroutine = null;
    }

    /// <summary>
    /// Stops any slow-time effect that is already running, so the settings of the newest contact
    /// take over.
    /// </summary>
    public void SlowTimeEffect(ShieldContactType shieldContactType)
    {
        if (shieldSlowTimeCoroutine != null)
            StopCoroutine(shieldSlowTimeCoroutine);

        if (shieldContactType == ShieldContactType.Block)
            shieldSlowTimeCoroutine = StartCoroutine(SlowTimeCoroutine(blockSlowTimeValue, blockSlowTimeLength, blockZoomDiff, blockZoomDuration));
        else
            shieldSlowTimeCoroutine = StartCoroutine(SlowTimeCoroutine(parrySlowTimeValue, parrySlowTimeLength, parryZoomDiff, parryZoomDuration));
    }

    /// <summary>
    /// Nothing happens while the UI is paused. The wait uses real time, because a scaled 0.3 second
    /// wait at a timeScale of 0.1 would last 3 real seconds.
    /// </summary>
    IEnumerator SlowTimeCoroutine(float slowTimeValue, float slowTimeLength, float zoomDiff, float zoomDuration)
    {
        if (pScript.uiController.paused == false)
        {
            pScript.sceneController.camScript.Zoom(pScript.sceneController.camScript.defaultUnitSize + zoomDiff, zoomDuration, pScript.meleeScript.zoomMaxSpeed);
            Time.timeScale = slowTimeValue;

            yield return new WaitForSecondsRealtime(slowTimeLength);

            // Pause is checked again because the game may have been paused during the wait; the
            // zoom is restored in either case.
            if (pScript.uiController.paused == false)
                Time.timeScale = 1f;

            pScript.sceneController.camScript.Zoom(pScript.sceneController.camScript.defaultUnitSize, zoomDuration, pScript.meleeScript.zoomMaxSpeed);
        }

        // The handle is cleared so that OnDisable sees no slow-time effect still running.
        shieldSlowTimeCoroutine = null;
    }

    IEnumerator ShieldCooldown()
    {
        // Uses a real-time wait so that block or parry slow motion does not stretch the cooldown.
        yield return new WaitForSecondsRealtime(shieldCooldown);
        canShieldAgain = true;
    }

    public void Damage(float damage)
    {
        pScript.Damage(damageToPlayer, DamageType.Default);
    }

    /// <summary>
    /// Reads the parry damage upgrade from the scene's upgrade data and the electric parry flag
    /// from the saved upgrades.
    /// </summary>
    public void UpdateWithUpgradeData()
    {
        parryMultiplier = 1f + sceneController.upgradeData.GetUpgradeValue_Shield_Parry_Damage();
        parryElectric = SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Shield_Parry_Electric);
    }

    /// <summary>
    /// Spawns two sparkle effects at the shield, 1 unit above and 0.25 below its position. Facing
    /// right puts them at x+0.7 with scale 1; facing left gives 0.7−1.45 = −0.75 with scale −1.
    /// </summary>
    private void Effect_BlockParry()
    {
        Vector3 playerPos = transform.position;
        int scaleX = 1;
        float posXPlus = 0.7f;
        if (pScript.cController.IsFacingRight() == false)
        {
            scaleX = -1;
            posXPlus -= 1.45f;
        }

        sceneController.objectPool.GetObj_Effect(EffectType.Sparkles, scaleX, playerPos.x + posXPlus, playerPos.y + 1f, -1.9f, Vector3.zero, 1);
        sceneController.objectPool.GetObj_Effect(EffectType.Sparkles, scaleX, playerPos.x + posXPlus, playerPos.y + -0.25f, -1.9f, Vector3.zero, -1);
    }

    public bool Get_AttackWindowActive()
    {
        return attackWindowActive;
    }

    public void Coroutine_ShieldAttackTimeWindow_Start()
    {
        // The previous window is stopped first so that its coroutine cannot end the new window
        // early.
        Coroutine_ShieldAttackTimeWindow_Stop();

        attackWindowActive = true;
        coroutine_shieldAttackTimeWindow = StartCoroutine(Coroutine_ShieldAttackTimeWindow());
    }

    public IEnumerator Coroutine_ShieldAttackTimeWindow()
    {
        // The window is a fixed 0.25 seconds of scaled time.
        yield return new WaitForSeconds(0.25f);
        attackWindowActive = false;

        coroutine_shieldAttackTimeWindow = null;
    }

    public void Coroutine_ShieldAttackTimeWindow_Stop()
    {
        if (coroutine_shieldAttackTimeWindow == null)
            return;

        StopCoroutine(coroutine_shieldAttackTimeWindow);
        coroutine_shieldAttackTimeWindow = null;
    }
}
