/*
 * Drives the world-space UI above one enemy: health and shield sliders, level text, warning and
 * awareness icons, and a floating effect text used for status labels and chatter. Most public
 * methods first call SetInitials, so fields are resolved on first use even if Awake has not yet
 * run. Several writers share the effect text: stun labels, damage chatter, daily talk and custom
 * lines. They are coordinated through the coloredEffectActive and fallEffectActive flags, the
 * melee feedback flag on UIMeleeRangeInput and a single timed clear coroutine. When a UIBossHealth
 * is assigned, health, shield, colour and death changes are mirrored onto it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnemyCanvas : CharacterCanvas
{
    [SerializeField] private Enemy enemy;

    /// <summary>
    /// Gates the random chatter in TakeDamageBulletEffect, TakeDamageMeleeEffect, ObstacleFlyEffect
    /// and FallEffect; while false those methods do nothing.
    /// </summary>
    public bool talkRandomly = false;
    #region Visibility
        /// <summary>
        /// Set during SetInitials when the general UI visibility setting is off, or by Health_Hide;
        /// while true, ShieldVisibility_Set and Shield_Hit leave the small shield UI alone.
        /// </summary>
        [SerializeField] private bool hideHealth;
    #endregion
    #region Text
        // Effect
        [SerializeField] private UITextItem effectText;
    #endregion
    #region Warning Image
        [SerializeField] private Image imgWarning;
        [SerializeField] private Image imgWarningSmall;
        public Image imgWarningFill;
        public Image imgWarningSmallFill;
    #endregion
    #region Awareness Image
        [SerializeField] private Image imgAwareness;
        private Animator animAwareness;
    #endregion
    #region Hit Text 
        [SerializeField] private Text txtHit;
    #endregion
    #region Dialogue 
        public UIDialogueParent dialogueParent;
    #endregion
    #region Health
        [SerializeField] private Slider health;
        [SerializeField] private Slider shield;
        [SerializeField] private Image imgHealth;
        [SerializeField] private Image imgHealthBorder;
        [SerializeField] private Text txtLvl;
        [SerializeField] private Image imgShieldUI;
        [SerializeField] private Animator animShieldUI;
        [SerializeField] private Animator healthGainIconAnim;
    #endregion
    #region Pickup
        [SerializeField] private Pickup pickupTrigger;
    #endregion
    #region Variables
        /// <summary>
        /// Seconds the effect text stays up before ClearDialogueCoroutine clears it.
        /// </summary>
        [SerializeField, Range(0, 10)] private float dialogueTime;
        /// <summary>
        /// Percent chances compared against a roll from 0 to 100 inclusive: 30 passes on rolls 0
        /// through 30, which is 31 of 101 outcomes, and even 0 passes on a roll of 0.
        /// </summary>
        [SerializeField, Range(0, 100)] private float bulletDamageDialogueChance;
        [SerializeField, Range(0, 100)] private float meleeDamageDialogueChance;
        [SerializeField, Range(0, 100)] private float obstacleFlyDialogueChance;
    #endregion
    #region Color
        [Header("Color"), SerializeField] private Color clrHealthPoison;
        /// <summary>
        /// Captured in SetInitials from the images' starting colours so HealthColor_Default and
        /// ShieldVisibility_Set can restore them.
        /// </summary>
        private Color clrHealthBorder_Default;
        private Color clrHealthDefault;
    #endregion
    #region Boss
        [Header("Boss"), SerializeField] private UIBossHealth uiBossHealth;
    #endregion
    private Animator hitTxtAnim;
    [HideInInspector] public UIMeleeRangeInput meleeRangeInput;
    /// <summary>
    /// Set by ApplyEffect and reset only in ClearEffect_NoCondition; while set, damage chatter is
    /// suppressed so it cannot overwrite a status label.
    /// </summary>
    private bool coloredEffectActive = false;
    /// <summary>
    /// Lets FallEffect fire once until ClearEffect_NoCondition resets it.
    /// </summary>
    private bool fallEffectActive = false;
    /// <summary>
    /// Handle of the pending timed clear; starters stop the old one first, and
    /// ClearEffect(EffectTypes) treats a non-null handle as a clear already scheduled.
    /// </summary>
    private Coroutine clearEffectCoroutine;
    private Coroutine coroutineAwareness_State;
    #region Monobehaviour Functions
    private void Awake()
    {
        SetInitials();
    }

    /// <summary>
    /// Stops the awareness pulse and forgets both handles so a later enable starts from null, then
    /// hides warning, awareness and effect text.
    /// </summary>
    private void OnDisable()
    {
        if (coroutineAwareness_State != null)
        {
            StopCoroutine(coroutineAwareness_State);
            coroutineAwareness_State = null;
        }
        clearEffectCoroutine = null;

        ResetValues();
    }
    #endregion
    /// <summary>
    /// Clears through ClearEffect_NoCondition, so the effect text goes even while the enemy is
    /// stunned.
    /// </summary>
    public void ResetValues()
    {
        Warning_SetState(false);
        Awareness_SetState(false);

        ClearEffect_NoCondition();
    }
    /// <summary>
    /// The body runs only while enemy is set and meleeRangeInput is still null, so after a
    /// successful pass later calls return at once; if no UIMeleeRangeInput is found, the body runs
    /// again on each call.
    /// </summary>
    private void SetInitials()
    {
        if (enemy == null) { return; }
        if (meleeRangeInput != null) { return; }

        // step records progress for the catch below, which logs it and skips the remaining steps;
        // for example "Step: 2" means the health setup finished and the level text failed.
        int step = 0;

        try
        {
            meleeRangeInput = GetComponent<UIMeleeRangeInput>();
            step = 1;

            health.maxValue = enemy.healthMax;
            clrHealthDefault = imgHealth.color;
            clrHealthBorder_Default = imgHealthBorder.color;
            step = 2;

            // Levels above zero go through RomanNumeral.ToRoman; zero or negative levels show "0".
            if (enemy.level > 0)
            {
                txtLvl.text = RomanNumeral.ToRoman(enemy.level);
            }
            else
            {
                txtLvl.text = "0";
            }
            step = 3;

            animAwareness = imgAwareness.GetComponent<Animator>();

            step = 4;

            effectText.SetInitials();
            // With the UI visibility setting off, health is forced hidden regardless of the
            // serialized hideHealth value.
            if (!SaveSystem.GetSettings_General_UIVisibility())
            {
                hideHealth = true;
            }

            step = 5;
            if (hideHealth)
            {
                Health_Hide();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError($"{nameof(EnemyCanvas)} - {nameof(SetInitials)} - {enemy.name} - Step: {step} - {e.Message}");
        }
    }
    /// <summary>
    /// Runs after every Awake, so the boss bar gets its maximum and the first health value once
    /// this canvas is set up.
    /// </summary>
    private void Start()
    {
        if (uiBossHealth != null)
        {
            uiBossHealth.Slider_SetInitialValues(enemy.healthMax);
        }

        Health_Update();
    }
    #region Health Functions
    /// <summary>
    /// Copies the enemy's current health into the slider, whose maximum SetInitials took from
    /// healthMax, then forwards it to the boss bar.
    /// </summary>
    public void Health_Update()
    {
        SetInitials();

        health.value = enemy.health;

        HealthSliderOnChanged();
    }
    /// <summary>
    /// Reads both maximum and current shield on every call, so a changed maximum is picked up; the
    /// boss bar copies the local slider instead of querying the shield again.
    /// </summary>
    public void Shield_Update()
    {
        SetInitials();

        shield.maxValue = enemy.eShield.GetShieldHealthMax();
        shield.value = enemy.eShield.GetShieldHealth();

        if (uiBossHealth != null)
        {
            uiBossHealth.sliderShield.maxValue = shield.maxValue;
            uiBossHealth.sliderShield.value = shield.value;
        }
    }
    public void Health_Hide()
    {
        hideHealth = true;
        Health_SetActive(false);
    }
    public void Health_SetActive(bool state)
    {
        health.gameObject.SetActive(state);
    }

    public void SetHealthVisibility(bool state)
    {
        health.gameObject.SetActive(state);
    }    
    
    public void HealthGainIconAnimOn()
    {
        healthGainIconAnim.SetTrigger("on");
    }
    public void HealthColor_Default()
    {
        imgHealth.color = clrHealthDefault;

        if (uiBossHealth != null)
        {
            uiBossHealth.fillImg.color = clrHealthDefault;
        }
    }

    /// <summary>
    /// Poison and default colours are applied to the local fill and the boss fill together.
    /// </summary>
    public void HealthColor_Poison()
    {
        imgHealth.color = clrHealthPoison;

        if (uiBossHealth != null)
        {
            uiBossHealth.fillImg.color = clrHealthPoison;
        }
    }
    #endregion
    #region Warning Functions
    /// <summary>
    /// Showing the warning is refused while the enemy is stunned or in awareness movement; hiding
    /// always goes through. Showing also clears the effect text, stops any timed clear and hides
    /// the awareness icon. Warning and awareness call each other only with false, so the mutual
    /// calls end after one step.
    /// </summary>
    public void Warning_SetState(bool state)
    {
        SetInitials();

        if (state)
        {
            if (enemy.stunActive || enemy.Get_AwarenessMovementActive())
            {
                return;
            }
        }

        imgWarning.gameObject.SetActive(state);

        if (state)
        {
            ClearEffect(true);
            Awareness_SetState(false);
        }
    }
    public void WarningSmall_SetState(bool state)
    {
    }
    #endregion
    #region Awareness
    /// <summary>
    /// Showing awareness first clears the effect text and the warning. The visibility check comes
    /// afterwards, so with UI visibility off the clearing still happens but the animator is left
    /// untouched.
    /// </summary>
    public void Awareness_SetState(bool state)
    {
        SetInitials();

        if (state)
        {
            ClearEffect(true);
            Warning_SetState(false);
        }

        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        animAwareness.SetBool("on", state);
    }

    /// <summary>
    /// With UI visibility off the "on" bool is left as it was, but the off_instant trigger still
    /// fires.
    /// </summary>
    public void Awareness_Cancel()
    {
        Awareness_SetState(false);
        animAwareness.SetTrigger("off_instant");
    }
    #endregion
    #region Coroutine
    /// <summary>
    /// Starts at most one pulse; a call while one is running is ignored.
    /// </summary>
    public void Coroutine_Awareness_State_Start()
    {
        if (coroutineAwareness_State != null)
        {
            return;
        }

        SetInitials();

        coroutineAwareness_State = StartCoroutine(Coroutine_Awareness_State());
    }
    /// <summary>
    /// Shows the awareness icon for 0.5 s, then hides it and nulls the handle so the next call can
    /// start again.
    /// </summary>
    IEnumerator Coroutine_Awareness_State()
    {
        Awareness_SetState(true);

        yield return new WaitForSeconds(0.5f);

        Awareness_SetState(false);

        coroutineAwareness_State = null;
    }
    #endregion
    #region Shield
    /// <summary>
    /// The small shield UI and the border tint change only while health is not hidden; the boss bar
    /// follows the state regardless. When shown, the border takes the shield icon's RGB but keeps
    /// the default border alpha, so shield (0.2, 0.6, 1, 1) with default alpha 0.5 gives (0.2, 0.6,
    /// 1, 0.5).
    /// </summary>
    public void ShieldVisibility_Set(bool state)
    {
        SetInitials();

        if (!hideHealth)
        {
            imgShieldUI.gameObject.SetActive(state);
            shield.gameObject.SetActive(state);

            if (state)
            {
                imgHealthBorder.color = new Color(imgShieldUI.color.r, imgShieldUI.color.g, imgShieldUI.color.b, clrHealthBorder_Default.a);
            }
            else
            {
                imgHealthBorder.color = clrHealthBorder_Default;
            }
        }

        if (uiBossHealth != null)
        {
            uiBossHealth.imgShieldUI.gameObject.SetActive(state);
            uiBossHealth.sliderShield.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Animates the hit on whichever shield UIs are in use and always asks the world canvas for a
    /// shield effect at the enemy's position.
    /// </summary>
    public void Shield_Hit()
    {
        if (!hideHealth)
        {
            animShieldUI.SetTrigger("hit");
        }

        if (uiBossHealth != null)
        {
            uiBossHealth.animShieldUI.SetTrigger("hit");
        }

        enemy.sceneController.worldCanvas.Create_Shield(enemy.transform.position);
    }
    #endregion
    #region Apply Effect Functions
    /// <summary>
    /// Marks a status effect active, which blocks damage chatter. Only a stun while the player has
    /// the hammer writes a label; other types blank the text, and a stun without the hammer leaves
    /// the current text. The text is made visible in every case.
    /// </summary>
    public void ApplyEffect(EffectTypes type)
    {
        coloredEffectActive = true;

        #region Text
        if (type == EffectTypes.Stun)
        {
            if (enemy.sceneController.pScript.hasHammer)
            {
                SetEffectTextToHammer();
            }
        }
        else
        {
            SetEffectText("");
        }
        #endregion

        EffectVisibilty(true);
    }
    /// <summary>
    /// Shows a daily-talk line and cancels any timed clear, so the line stays until the caller
    /// clears it.
    /// </summary>
    public void DailyTalk(string text)
    {
        if (enemy == null) { return; }

        SetInitials();

        SetEffectText(text);
        EffectVisibilty(true);

        if (clearEffectCoroutine != null)
        {
            StopCoroutine(clearEffectCoroutine);
            clearEffectCoroutine = null;
        }
    }
    /// <summary>
    /// Rolls only when talking is enabled and no status label is showing. On success one of
    /// ENEMY_TAKE_DAMAGE_1 to ENEMY_TAKE_DAMAGE_4 is shown, since the integer Random.Range excludes
    /// its upper bound. A fresh timed clear then replaces any earlier one, but none is scheduled on
    /// an inactive object.
    /// </summary>
    public void TakeDamageBulletEffect()
    {
        if (!talkRandomly)
        {
            return;
        }

        if (coloredEffectActive)
        {
            return;
        }

        if (bulletDamageDialogueChance >= Random.Range(0, 101))
        {
            string text = "ENEMY_TAKE_DAMAGE_" + Random.Range(1, 5).ToString();

            SetEffectText(text);
            EffectVisibilty(true);

            if (clearEffectCoroutine != null)
            {
                StopCoroutine(clearEffectCoroutine);
            }

            if (gameObject.activeInHierarchy)
            {
                clearEffectCoroutine = StartCoroutine(ClearDialogueCoroutine());
            }
        }
    }
    /// <summary>
    /// Same flow as the bullet path, using meleeDamageDialogueChance.
    /// </summary>
    public void TakeDamageMeleeEffect()
    {
        if (!talkRandomly)
        {
            return;
        }

        if (coloredEffectActive)
        {
            return;
        }

        if (meleeDamageDialogueChance >= Random.Range(0, 101))
        {
            string text = "ENEMY_TAKE_DAMAGE_" + Random.Range(1, 5).ToString();

            SetEffectText(text);
            EffectVisibilty(true);

            if (clearEffectCoroutine != null)
            {
                StopCoroutine(clearEffectCoroutine);
            }

            if (gameObject.activeInHierarchy)
            {
                clearEffectCoroutine = StartCoroutine(ClearDialogueCoroutine());
            }
        }
    }
    /// <summary>
    /// Picks ENEMY_FLY_1 to ENEMY_FLY_6; unlike the damage paths it does not check
    /// coloredEffectActive and schedules no timed clear.
    /// </summary>
    public void ObstacleFlyEffect()
    {
        if (!talkRandomly)
        {
            return;
        }

        if (obstacleFlyDialogueChance >= Random.Range(0, 101))
        {
            string text = "ENEMY_FLY_" + Random.Range(1, 7).ToString();

            SetEffectText(text);
            EffectVisibilty(true);
        }
    }
    /// <summary>
    /// Sets no new text, only shows the effect object and schedules the timed clear;
    /// fallEffectActive limits this to once per clear.
    /// </summary>
    public void FallEffect()
    {
        if (!talkRandomly)
        {
            return;
        }

        if (fallEffectActive)
        {
            return;
        }

        fallEffectActive = true;

        EffectVisibilty(true);

        if (clearEffectCoroutine != null)
        {
            StopCoroutine(clearEffectCoroutine);
        }

        if (gameObject.activeInHierarchy)
        {
            clearEffectCoroutine = StartCoroutine(ClearDialogueCoroutine());
        }
    }
    /// <summary>
    /// Shows the given line with a timed clear, without the talkRandomly or flag checks.
    /// </summary>
    public void CustomEffect(string effectDialogue)
    {
        SetEffectText(effectDialogue);
        EffectVisibilty(true);

        if (clearEffectCoroutine != null)
        {
            StopCoroutine(clearEffectCoroutine);
        }

        if (gameObject.activeInHierarchy)
        {
            clearEffectCoroutine = StartCoroutine(ClearDialogueCoroutine());
        }
    }
    /// <summary>
    /// After dialogueTime seconds it calls ClearEffect, which does nothing while the enemy is
    /// stunned; the handle is nulled either way.
    /// </summary>
    IEnumerator ClearDialogueCoroutine()
    {
        yield return new WaitForSeconds(dialogueTime);

        ClearEffect();

        clearEffectCoroutine = null;
    }
    public void UpdateEffectTextTo_FullVisible()
    {
        if (!SaveSystem.GetSettings_General_UIVisibility()) { return; }

        effectText.txtPro.fontSize = effectText.defaultFontSize;
        effectText.txtPro.color = Color.white;
    }
    /// <summary>
    /// Halves the default font size, for example 36 becomes 18, and applies the half-visible colour
    /// from Constants.
    /// </summary>
    public void UpdateEffectTextTo_HalfVisible()
    {
        if (!SaveSystem.GetSettings_General_UIVisibility()) { return; }

        effectText.txtPro.fontSize = effectText.defaultFontSize * 0.5f;
        effectText.txtPro.color = Constants.ClrEffect_HalfVisible;
    }
    /// <summary>
    /// Nothing is written while UI visibility is off or melee feedback is active, so the hammer
    /// prompt holds until feedback is turned off. Text containing "{" goes through
    /// SetTextWithInput, other text through SetText. Each successful write resets the text to full
    /// visibility.
    /// </summary>
    private void SetEffectText(string newText)
    {
        SetInitials();

        if (SaveSystem.GetSettings_General_UIVisibility())
        {
            if (meleeRangeInput.IsFeedbackActive()) { return; }

            if (newText.Contains("{"))
            {
                effectText.SetTextWithInput(newText);
            }
            else
            {
                effectText.SetText(newText, true);
            }

            UpdateEffectTextTo_FullVisible();
        }
    }
    /// <summary>
    /// Writes the hammer prompt at full or half visibility depending on melee range, then turns
    /// feedback on, which locks out later SetEffectText calls.
    /// </summary>
    private void SetEffectTextToHammer()
    {
        if (!SaveSystem.GetSettings_General_UIVisibility()) { return; }

        SetEffectText("{hammer}");

        if (meleeRangeInput.inMeleeRangeOfPlayer)
        {
            UpdateEffectTextTo_FullVisible();
        }
        else
        {
            UpdateEffectTextTo_HalfVisible();
        }

        meleeRangeInput.SetFeedbackActive(true);
    }
    #endregion
    #region Clear Effect Functions
    /// <summary>
    /// Leaves the text alone while the enemy is stunned, so a stun label outlives timed clears.
    /// </summary>
    public void ClearEffect()
    {
        SetInitials();

        if (enemy.stunActive) { return; }

        ClearEffect_NoCondition();
    }
    public void ClearEffect_NoCondition()
    {
        fallEffectActive = false;
        coloredEffectActive = false;

        // Feedback must be off before SetEffectText(""), because SetEffectText returns early while
        // it is active.
        meleeRangeInput.SetFeedbackActive(false);

        EffectVisibilty(false);
        SetEffectText("");
    }

    /// <summary>
    /// The handle is nulled even when ClearEffect returned early because of a stun.
    /// </summary>
    public void ClearEffect(bool stopCoroutine)
    {
        ClearEffect();

        if (stopCoroutine)
        {
            if (clearEffectCoroutine != null)
            {
                StopCoroutine(clearEffectCoroutine);
            }

            clearEffectCoroutine = null;
        }
    }

    /// <summary>
    /// Returns while a timed clear is pending and leaves the text to it. A stun is cleared inline,
    /// bypassing the stun check in ClearEffect that would otherwise keep the label; other types go
    /// through ClearEffect.
    /// </summary>
    public void ClearEffect(EffectTypes type)
    {
        if (clearEffectCoroutine != null) { return; }

        if (type == EffectTypes.Stun)
        {
            meleeRangeInput.SetFeedbackActive(false);

            EffectVisibilty(false);
            SetEffectText("");
        }
        else
        {
            ClearEffect();
        }
    }
    #endregion
    /// <summary>
    /// With UI visibility off, the effect text object is never toggled.
    /// </summary>
    private void EffectVisibilty(bool status)
    {
        if (!SaveSystem.GetSettings_General_UIVisibility()) { return; }

        effectText.gameObject.SetActive(status);
    }    
    public void PickupTrigger_Toggle(bool state)
    {
        pickupTrigger.parentObj.SetActive(state);
    }
    public void OnDeath()
    {
        if (uiBossHealth != null)
        {
            uiBossHealth.OnDeath();
        }
    }

    /// <summary>
    /// Keeps the boss bar's health slider equal to the local one.
    /// </summary>
    private void HealthSliderOnChanged()
    {
        if (uiBossHealth != null)
        {
            uiBossHealth.slider.value = health.value;
        }
    }
}
