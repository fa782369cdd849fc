using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's melee hitbox (tag PlayerMelee). PlayerAnimation.MeleeActive sizes and enables it for
/// the attack named in Player.meleeLastAttackType; every enemy body it touches while enabled takes
/// that attack's damage and knockback once per swing.
/// </summary>
public class Melee : MonoBehaviour
{
    /// <summary>
    /// Offset and size of a box collider. A class: EnemyMelee hands its default on before its own
    /// SetInitials fills it, and the shape filled there is the one applied.
    /// </summary>
    [System.Serializable]
    public class ColliderScale
    {
        public Vector2 collOffset;
        public Vector2 collSize;
    }

    [System.Serializable]
    public class MeleeAttackDetail
    {
        [Tooltip("Attack name as the animation events give it, e.g. melee2 or hammer_smash.")]
        public string attackType;
        public float damage;
        [Tooltip("Knockback per point of damage; x points away from the player.")]
        public Vector2 forceUnit;
        public ComboType comboType;
        [Tooltip("Launches the enemy: counts as a hammer launch in Enemy.TakeDamage.")]
        public bool hammerLaunch;
        public bool overrideCollScale;
        public ColliderScale collScale;
    }

    [Header("Attacks")]
    [SerializeField] private List<MeleeAttackDetail> listAttackDetails = new List<MeleeAttackDetail>();
    [Tooltip("Used for an attack name missing from the list.")]
    [SerializeField] private MeleeAttackDetail defaultAttackDetail = new MeleeAttackDetail();

    [Header("Shake")]
    [SerializeField] [Range(0f, 0.1f)] private float shakeAmountUnit;
    [Range(0f, 1f)] public float shakeDuration;

    [Header("Zoom")]
    [Range(0f, 50f)] public float zoomMaxSpeed;

    /// <summary>
    /// Set by Player.UpgradeMelee_Update from the melee damage upgrades.
    /// </summary>
    [HideInInspector] public float damageMultiplier = 1f;

    private ColliderScale defaultCollScale = new ColliderScale();
    private BoxCollider2D coll;
    private Player pScript;
    private readonly List<Enemy> listHitEnemies = new List<Enemy>();

    private void Awake()
    {
        SetInitials();
    }

    /// <summary>
    /// Guarded, because MeleeActive can size the hitbox before this inactive object ever woke.
    /// </summary>
    private void SetInitials()
    {
        if (pScript != null)
            return;

        pScript = GetComponentInParent<Player>();
        coll = GetComponent<BoxCollider2D>();

        // The authored shape is what attacks without their own scale use.
        defaultCollScale.collOffset = coll.offset;
        defaultCollScale.collSize = coll.size;
    }

    /// <summary>
    /// Each enable is a new swing, so every enemy can be hit again.
    /// </summary>
    private void OnEnable()
    {
        listHitEnemies.Clear();
    }

    public void UpdateBoxColliderSize()
    {
        SetInitials();

        MeleeAttackDetail detail = GetAttackDetail(pScript.meleeLastAttackType);
        ColliderScale collScale = detail.overrideCollScale ? detail.collScale : defaultCollScale;

        coll.offset = collScale.collOffset;
        coll.size = collScale.collSize;
    }

    private MeleeAttackDetail GetAttackDetail(string attackType)
    {
        foreach (MeleeAttackDetail detail in listAttackDetails)
        {
            if (detail.attackType == attackType)
                return detail;
        }

        return defaultAttackDetail;
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        // Enemy bodies only: layer 11 with the Enemy tag, as MeleeRange reads them.
        if (_coll.gameObject.layer != (int)LayerList.enemyLayer || !_coll.gameObject.CompareTag("Enemy"))
            return;

        Enemy eScript = _coll.GetComponent<Enemy>();
        if (eScript == null || eScript.immuneToDamage)
            return;

        // An enemy with several colliders is hit once per swing.
        if (listHitEnemies.Contains(eScript))
            return;
        listHitEnemies.Add(eScript);

        HitEnemy(eScript);
    }

    private void HitEnemy(Enemy eScript)
    {
        SetInitials();

        string attackType = pScript.meleeLastAttackType;
        MeleeAttackDetail detail = GetAttackDetail(attackType);
        SceneController sceneController = pScript.sceneController;

        int playerFlip = pScript.cController.IsFacingRight() ? 1 : -1;
        float damage = detail.damage * damageMultiplier;
        damage = eScript.eShield.GetAfterShieldDamage(damage);

        eScript.TakeDamage(damage, true, 0f, false, detail.hammerLaunch);
        eScript.PlayerHit(playerFlip, damage, detail.forceUnit, AttackType.Melee, true);
        if (attackType == "anomaly_gravity")
            pScript.pAreaAttack.DamageToEnemy_Gravity(eScript);

        // Feedback: sound by weapon, blood towards the swing, shake growing with damage.
        if (attackType.Contains("hammer"))
            sceneController.soundScript.Play_Hammer_HitEnemy(eScript.transform.position);
        else
            sceneController.soundScript.PlayMeleePunch(pScript.meleeComboCount % 3 + 1, eScript.transform.position);

        sceneController.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, playerFlip, eScript.transform.position.x, eScript.transform.position.y + 0.5f, (int)damage);
        sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmountUnit * damage, Vector2.zero);
        pScript.SlowTimeIncreaseOnKill();

        // Plain hits add their damage to the combo; finishers add their fixed combo value.
        if (detail.comboType == ComboType.Normal)
            sceneController.comboController.ComboIncrease(ComboType.Normal, damage);
        else
            sceneController.comboController.ComboIncrease(detail.comboType);

        pScript.MeleeIdleState_Set(true);
    }
}
