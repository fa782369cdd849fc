/*
 * Drives an enemy's melee hitbox. When its trigger first meets layer 25 or, for a blockable
 * attack, layer 28, it asks the parent Enemy's attack controller whether the active melee can be
 * blocked and how much damage it does. It then either sends the hit to the shield through
 * CollideWithShield, or damages the player and plays blood, sound and camera shake. The collider's
 * starting offset and size are cached once so callers can apply other scales with
 * CollScale_Update. Only the first qualifying contact in each enable is handled.
 */
using UnityEngine;


public class EnemyMelee : MonoBehaviour
{
    [Range(0, 0.1f)]
    public float shakeAmountUnit;
    [Range(0, 1f)]
    public float shakeDuration;

    private bool collidedWithPlayer;

    private bool collidedWithShield;

    [HideInInspector]
    public Melee.ColliderScale defaultCollScale;

    private Enemy eScript;
    [HideInInspector]
    public BoxCollider2D coll;
    [HideInInspector]
    public SpriteRenderer spriteRenderer;

    private SceneController sceneScript;
    void Awake()
    {
        SetInitials();
    }
    /// <summary>
    /// The body runs only once, because a non-null sceneScript marks it as done. The collider's
    /// offset and size are read here before any CollScale_Update change, so defaultCollScale keeps
    /// the values the collider started with.
    /// </summary>
    void SetInitials()
    {
        if(sceneScript != null)
        {
            return;
        }

        GameObject _camParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = _camParent.GetComponent<SceneController>();

        eScript = GetComponentInParent<Enemy>();

        coll = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        defaultCollScale.collOffset = coll.offset;
        defaultCollScale.collSize = coll.size;
    }
    void OnEnable()
    {
        // Resetting both flags on every enable lets a reused hitbox land one new hit per
        // activation.
        collidedWithPlayer = false;
        collidedWithShield = false;
    }
    public void CollScale_Update(Melee.ColliderScale collScale)
    {
        // This can run before Awake, so the lookups happen first; otherwise coll would still be
        // null.
        SetInitials();

        coll.offset = collScale.collOffset;
        coll.size = collScale.collSize;
    }
    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        // Both branches below set this flag, so a shield contact also stops a later player contact
        // from dealing damage in the same activation.
        if (collidedWithPlayer)
            return;

        int _layer = _coll.gameObject.layer;

        if (_layer == 25) //player
        {
            collidedWithPlayer = true;

            GameObject _player = _coll.transform.parent.gameObject;
            Player _pScript = _player.GetComponent<Player>();

            bool _checkParry = false;

            // A block needs three things: a blockable attack, an open shield and opposite facing.
            // Opposite facing means the enemy's x scale is below zero while the player faces
            // right, or above zero while the player faces left. A scale of exactly zero never
            // counts.
            if (eScript.attackController.IsActiveMeleeBlockable() == true && _pScript.shieldScript.shieldOpen == true)
            {
                if ((eScript.transform.localScale.x < 0 && _pScript.cController.IsFacingRight() == true) || (eScript.transform.localScale.x > 0 && _pScript.cController.IsFacingRight() == false))
                {
                    _checkParry = true;
                }
            }

            int _activeMeleeDamage = eScript.attackController.GetActiveMeleeDamage();

            if (_checkParry == true)
            {
                CollideWithShield(_coll, _activeMeleeDamage);
            }
            else if (_pScript.inPortalTrampoline == false)
            {
                // Reached only when inPortalTrampoline is false. When it is true nothing is dealt,
                // yet the hit is still spent because collidedWithPlayer was set above.
                _pScript.Damage(_activeMeleeDamage, DamageType.Default);

                _pScript.HitMelee(eScript.gameObject, _activeMeleeDamage, eScript.attackController.IsActiveMeleeBlockable(), true);

                sceneScript.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, (eScript.transform.localScale.x < 0 ? -1 : 1), _player.transform.position.x, _player.transform.position.y + 0.5f, _activeMeleeDamage);

                if (eScript.bossType != BossType.None)
                {
                    sceneScript.soundScript.Play_BossWrestler_HitToPlayer(sceneScript.player.transform.position);
                }
                else if (eScript.type == EnemyType.Pistol || eScript.type == EnemyType.PistolSpeedy || eScript.type == EnemyType.ShotgunSpeedy)
                {
                    sceneScript.soundScript.Play_Enemy_MeleeHit_Kick(sceneScript.player.transform.position);
                }
                else
                {
                    sceneScript.soundScript.Play_Enemy_MeleeHit(sceneScript.player.transform.position);
                }

                // Shake strength grows with damage: a shakeAmountUnit of 0.02 and damage of 10
                // give an amount of 0.2.
                sceneScript.camShakeScript.ShakeIt(shakeDuration, shakeAmountUnit * _activeMeleeDamage, Vector2.zero);
            }
        }
        else if (_layer == 28 && eScript.attackController.IsActiveMeleeBlockable()) //melee shield
        {
            // This is set even when the facing check below fails, so touching the shield from
            // behind still uses up this activation's hit.
            collidedWithPlayer = true;

            GameObject _player = _coll.transform.parent.gameObject;
            Player _pScript = _player.GetComponent<Player>();

            if ((eScript.transform.localScale.x < 0 && _pScript.cController.IsFacingRight() == true) || (eScript.transform.localScale.x > 0 && _pScript.cController.IsFacingRight() == false))
            {
                int _activeMeleeDamage = eScript.attackController.GetActiveMeleeDamage();
                CollideWithShield(_coll, _activeMeleeDamage);
            }
        }
    }
    
    private void CollideWithShield(Collider2D _coll, float damage)
    {
        collidedWithShield = true;

        // The enemy is stopped first; ContactWithShield then receives whether a parry is active,
        // the damage, and the shield's stamina damage.
        eScript.animScript.SharpStop(0);

        eScript.ContactWithShield(sceneScript.pScript.shieldScript.CheckParryActive(), damage, sceneScript.pScript.shieldScript.staminaDamage);
    }
}
