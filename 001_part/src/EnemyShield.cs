using UnityEngine;

/// <summary>
/// Shield layer for an enemy sprite: explosive hits drain shieldHealth and carry any excess
/// through, melee hits are scaled but never drain it.
/// </summary>
public class EnemyShield : MonoBehaviour
{
    [Header("Active")]
    [SerializeField] private bool hasShield;

    [Header("Values")]
    [SerializeField] private float shieldHealth;
    [SerializeField] private float shieldHealthMax;

    [Header("Sprite Sizes")]
    [Tooltip("If it is equal to Vector3.zero, there won't be any changes.")] public Vector3 spritePos_Duck;
    [Tooltip("If it is equal to Vector3.zero, there won't be any changes.")] public Vector3 spriteScale_Duck;

    [Header("Animator")]
    [SerializeField] private Animator animMain;
    [SerializeField] private Animator animCrack;
    [SerializeField] private Animator animDamage;
    [SerializeField] private Animator animShieldUI;

    [Header("General Values")]
    [SerializeField] private float meleeDamage_Multiplier;

    //
    [HideInInspector] public Vector3 spritePos_Default, spriteScale_Default;

    private Enemy eScript;
    private SpriteRenderer sRenderer;

    #region Main Void

    private void OnEnable()
    {
        SetInitials();

        if (hasShield)
        {
            animMain.SetTrigger("idle");

            eScript.eCanvas.ShieldVisibility_Set(true);
            eScript.eCanvas.Shield_Update();
        }
    }

    // Set the initial variables of character
    private void SetInitials()
    {
        // Runs once; sRenderer being set marks the cached references as ready, so later calls
        // return early.
        if (sRenderer != null) { return; }

        sRenderer = GetComponent<SpriteRenderer>();

        GameObject obj = transform.parent.gameObject;
        // A "Holder" object may sit between this sprite and the Enemy, so step up one more level
        // in that case.
        if (obj.name == "Holder") { obj = obj.transform.parent.gameObject; }

        eScript = obj.GetComponent<Enemy>();

        spritePos_Default = transform.localPosition;
        spriteScale_Default = transform.localScale;
    }

    #endregion

    #region Shield

    /// <summary>
    /// Check if character has shield
    /// </summary>
    /// <returns>Active/Not-Active</returns>
    public bool GetHasShield()
    {
        // A shield counts only while the flag is set and health is above zero.
        if (!hasShield || shieldHealth <= 0) { return false; }
        return true;
    }

    /// <summary>
    /// Get amount of health that shield currently has
    /// </summary>
    /// <returns></returns>
    public float GetShieldHealth()
    {
        if (!hasShield) { return 0; }
        return shieldHealth;
    }

    /// <summary>
    /// Get shield max health
    /// </summary>
    /// <returns>Max amount of health shield can have</returns>
    public float GetShieldHealthMax()
    {
        return shieldHealthMax;
    }

    /// <summary>
    /// Set shield health
    /// </summary>
    /// <param name="newShieldHealth"></param>
    public void SetShieldHealth(float newShieldHealth)
    {
        // Can be called before OnEnable has run, so references are resolved here first.
        SetInitials();

        // Negative input is clamped, so shieldHealth never goes below zero from this path.
        if (newShieldHealth < 0) { newShieldHealth = 0; }
        shieldHealth = newShieldHealth;

        // Break
        if (newShieldHealth <= 0)
        {
            BreakShield();
        }
        // Exist
        else
        {
            // Coming back from broken: show the shield again on the enemy canvas.
            if (!hasShield) // Set to Visible from none
            {
                animMain.SetTrigger("idle");
                eScript.eCanvas.ShieldVisibility_Set(true);
            }

            hasShield = true; // Recover

            // When it is Invisible & Visible, restart the animation. Other wise, If you try to play the other animation, it wont work since animator is trying to play Play "invisible".
            animMain.SetTrigger("idle");
        }

        // Set Visuals
        SetVisual_Crack();
        SetVisual_Damage();
        eScript.eCanvas.Shield_Update();
    }

    /// <summary>
    /// Restore the health to max
    /// </summary>
    public void ShieldRestoreFully()
    {
        // Restoring from a broken state also re-shows the canvas shield, since SetShieldHealth
        // only does that when hasShield was false.
        SetShieldHealth(shieldHealthMax);
        eScript.eCanvas.ShieldVisibility_Set(true);
    }

    #endregion

    #region Visuals

    /// <summary>
    /// Set shield visual - For the cracks on the shield
    /// </summary>
    void SetVisual_Crack()
    {
        // Cannot above full health
        if (shieldHealth >= shieldHealthMax) { return; }

        // Set crack visual
        // 1
        if (shieldHealth > shieldHealthMax / 2)
        {
            // Above half health: first crack stage. With max 20, health 11 to 19 gives crack_1.
            animCrack.SetTrigger("crack_1");
        }
        // 2
        else if (shieldHealth > 5)
        {
            // The middle stage ends at a fixed 5 points, not a fraction of max, so with max 20
            // health 6 to 10 gives crack_2.
            animCrack.SetTrigger("crack_2");
        }
        // 3
        else if (shieldHealth > 0)
        {
            animCrack.SetTrigger("crack_3");
        }
        // Off
        else
        {
            // Reached only at zero, as negative health is clamped or zeroed before this is called.
            animCrack.SetTrigger("off");
        }
    }

    /// <summary>
    /// Set shield visual - For the damage taking impact
    /// </summary>
    void SetVisual_Damage()
    {
        // Active
        if (GetHasShield())
        {
            // Play Animation
            animDamage.SetTrigger("damage");
        }
        // Off
        else
        {
            // Runs after a break, since GetHasShield is false once hasShield is cleared.
            animDamage.SetTrigger("off");
        }
    }

    /// <summary>
    /// Show on the canvas that the shield absorbed a hit
    /// </summary>
    void SetVisual_DamageReducedByShield()
    {
        eScript.eCanvas.Shield_Hit();
    }    
    #endregion

    #region Shield Damage

    /// <summary>
    /// Damage after melee attacks
    /// </summary>
    /// <param name="damage"></param>
    /// <returns>Damage that passes through shield</returns>
    public float GetBypassDamage(float damage)
    {
        // Invalid
        if (!hasShield || shieldHealth <= 0) { return damage; }

        // Reduce melee damage
        damage *= meleeDamage_Multiplier;

        // The shield's health is left unchanged; only the hit feedback and sound play.
        SetVisual_DamageReducedByShield();

        eScript.sceneController.soundScript.Play_Enemy_ShieldAbsorb(transform.position); // Sound

        // Return damage
        return damage;
    }

    /// <summary>
    /// Damage after EXPLOSIVE attacks
    /// </summary>
    /// <param name="damage"></param>
    /// <returns>Damage that passes through shield</returns>
    public float GetAfterShieldDamage(float damage)
    {
        // Invalid
        if (!hasShield || shieldHealth <= 0) { return damage; }
        // Zero or negative damage leaves the shield and its visuals untouched.
        if (damage <= 0) { return damage; }
        
        shieldHealth -= damage;
        // All damage is absorbed unless the shield runs out below.
        damage = 0;

        // After damage sound/break/crack
        if (shieldHealth <= 0)
        {
            BreakShield();

            // Value retention
            if (shieldHealth < 0)
            {
                // Overflow passes through: shield 5 and damage 8 leave shield at -3, so 3 damage
                // goes on and shield is reset to 0.
                damage -= shieldHealth;
                shieldHealth = 0;
            }

            // Break sound plays even when the damage exactly equals the remaining shield.
            eScript.sceneController.soundScript.Play_Enemy_ShieldBreak(transform.position); // Sound
        }
        else
        {
            eScript.sceneController.soundScript.Play_Enemy_ShieldDamage(transform.position); // Sound
        }

        SetVisual_Crack();
        SetVisual_Damage();
        eScript.eCanvas.Shield_Update(); // Update health bar

        // Return damage
        return damage;
    }

    /// <summary>
    /// Damage after EXPLOSIVE attacks. Does the calculation but does not change any values
    /// </summary>
    /// <param name="damage"></param>
    /// <returns>Damage that passes through shield</returns>
    public float GetAfterShieldDamage_WithoutDamagingShield(float damage)
    {
        // Invalid
        if (!hasShield || shieldHealth <= 0) { return damage; }

        // Same math as GetAfterShieldDamage but on a local copy: shield 5 and damage 8 returns 3
        // with no state change.
        float shieldLeft = shieldHealth - damage;

        damage = 0;
        if (shieldLeft <= 0)
        {
            // Value retention
            if (shieldLeft < 0)
            {
                damage -= shieldLeft;
            }
        }

        return damage;
    }
    #endregion

    #region Break

    /// <summary>
    /// Break the shield
    /// </summary>
    void BreakShield()
    {
        // Guards against replaying the break animation when the shield is already gone.
        if (!hasShield) { return; }
        SetInitials();
        hasShield = false;

        // Animation
        animMain.SetTrigger("break");
        eScript.eCanvas.ShieldVisibility_Set(false);
    }
    #endregion

    #region Sprite Changes - Duck

    public void LocalPos_Set(Vector3 value) { transform.localPosition = value; }
    public void LocalScale_Set(Vector3 value) { transform.localScale = value; }
    #endregion
}
