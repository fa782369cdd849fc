using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's pooled projectile: bullets, arrows, coins and bombs fired by the player, enemies and
/// traps. Its Rigidbody2D flies it along direction at its speed (direction is used as given, so a
/// longer vector flies faster). A player bullet hits enemies and an enemy bullet hits
/// the player, who can block it or parry it back with the shield. Bombs (bullets with an Explode
/// child) blow up on contact instead. Destroy sends it back to the object pool.
/// </summary>
public class Bullet : MonoBehaviour
{
    [Header("Type")]
    public BulletTypes bulletType;

    [Header("Details")]
    [SerializeField] private float speed;
    [SerializeField] private float damage;
    [Tooltip("Knockback of a hit on an enemy.")]
    [SerializeField] private Vector2 forceUnit = Vector2.one;
    [Tooltip("Back to the pool once this far from originObjPos; 0 flies until it hits.")]
    [SerializeField] private float range = 30f;

    [Header("Child")]
    public Animator spriteAnim;
    public SpriteRenderer srWarning;
    public UIMeleeRangeInput meleeRangeInput;

    [Header("Sound")]
    [Tooltip("Loop played while a bomb is active: Bomb or BombTarget; other values play none.")]
    public ExplodeSoundType explodeIdleSoundType = ExplodeSoundType.Bomb;

    // Set by the shooter after the bullet is taken from the pool.
    [HideInInspector] public Vector2 direction;
    [HideInInspector] public Vector3 originObjPos;
    [HideInInspector] public bool rotated;       // the sprite turns to face its direction (diagonal shots)
    [HideInInspector] public bool projection;    // a projected arrow, which walls do not stop
    [HideInInspector] public Trap connectedTrap; // the trap that fired it, which keeps it in its list

    // Position at the start of the last physics step, used as a bomb's blast centre.
    [HideInInspector] public Vector3 latestPos;
    // Set once the first physics step has started the flight and switched the collider on.
    [HideInInspector] public bool firstFrame;

    [HideInInspector] public Rigidbody2D rigid;
    [HideInInspector] public BoxCollider2D coll;
    [HideInInspector] public DontGoThroughThings dontGoThroughThings;
    [HideInInspector] public SceneController sceneScript;

    private Explode explode;
    private Enemy attachedEnemy;
    private readonly List<Enemy> listHitEnemies = new List<Enemy>();
    private float speedCur;
    private bool enemyBullet;
    private bool playerCollision = true;
    private bool exploding;
    private FMOD.Studio.EventInstance soundInstance_Idle;

    // The prefab's settings, restored each time the bullet comes out of the pool.
    private string tagDefault;
    private RigidbodyConstraints2D constraintsDefault;
    private ExplodeSoundType explodeIdleSoundTypeDefault;
    private bool dgttPlayerBulletDefault;
    private LayerMask dgttLayerMaskDefault;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        coll = GetComponent<BoxCollider2D>();
        dontGoThroughThings = GetComponent<DontGoThroughThings>();
        explode = GetComponentInChildren<Explode>(true);

        tagDefault = gameObject.tag;
        constraintsDefault = rigid.constraints;
        explodeIdleSoundTypeDefault = explodeIdleSoundType;

        if (dontGoThroughThings != null)
        {
            dgttPlayerBulletDefault = dontGoThroughThings.playerBullet;
            dgttLayerMaskDefault = dontGoThroughThings.layerMask;
        }
    }

    /// <summary>
    /// The pool persists across scenes, so the scene controller is looked up again after a load.
    /// </summary>
    private void SetInitials()
    {
        if (sceneScript != null)
        {
            return;
        }

        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = cameraParent.GetComponent<SceneController>();
    }

    /// <summary>
    /// Runs each time the pool hands the bullet out: it starts as the prefab made it, facing along
    /// its x scale, from where it was placed. The collider stays off until the first physics step,
    /// so a shot does not hit what stands at the muzzle.
    /// </summary>
    private void OnEnable()
    {
        SetInitials();

        gameObject.tag = tagDefault;
        rigid.constraints = constraintsDefault;
        explodeIdleSoundType = explodeIdleSoundTypeDefault;
        if (dontGoThroughThings != null)
        {
            dontGoThroughThings.playerBullet = dgttPlayerBulletDefault;
            dontGoThroughThings.layerMask = dgttLayerMaskDefault;
        }

        direction = transform.localScale.x < 0 ? Vector2.left : Vector2.right;
        originObjPos = transform.position;
        latestPos = transform.position;
        rotated = false;
        projection = false;
        firstFrame = false;
        exploding = false;
        attachedEnemy = null;
        enemyBullet = false;
        playerCollision = true;
        speedCur = speed;
        listHitEnemies.Clear();

        rigid.velocity = Vector2.zero;
        coll.enabled = false;
    }

    private void FixedUpdate()
    {
        if (!firstFrame)
        {
            firstFrame = true;
            coll.enabled = true;
            Face();
            Fly();
        }

        latestPos = transform.position;

        if (range > 0f && Vector2.Distance(transform.position, originObjPos) > range)
        {
            Destroy();
        }
    }

    #region Set
    /// <summary>
    /// Makes this an enemy bullet: it hits the player and not enemies. With activateFirstFrameCol
    /// the collider is on at once instead of after the first physics step.
    /// </summary>
    public void ChangeToEnemyBullet_Start(bool activateFirstFrameCol = false)
    {
        enemyBullet = true;
        gameObject.tag = "EnemyBullet";
        SetPlayerCollision(true);
        DontGoThroughThings_Set(false);

        if (activateFirstFrameCol)
        {
            coll.enabled = true;
        }
    }

    /// <summary>
    /// Makes this a player bullet: it hits enemies and passes the player.
    /// </summary>
    public void ChangeToPlayerBullet_Start()
    {
        enemyBullet = false;
        gameObject.tag = "Bullet";
        SetPlayerCollision(false);
        DontGoThroughThings_Set(true);
    }

    /// <summary>
    /// The tunnelling check looks for the side's targets: the prefab's own settings when the
    /// prefab was made for that side, otherwise the switch a parry makes (player side) or no
    /// player-bullet wall check (enemy side).
    /// </summary>
    private void DontGoThroughThings_Set(bool playerSide)
    {
        if (dontGoThroughThings == null)
        {
            return;
        }

        if (playerSide == dgttPlayerBulletDefault)
        {
            dontGoThroughThings.playerBullet = dgttPlayerBulletDefault;
            dontGoThroughThings.layerMask = dgttLayerMaskDefault;
        }
        else if (playerSide)
        {
            dontGoThroughThings.Parry();
        }
        else
        {
            dontGoThroughThings.playerBullet = false;
        }
    }

    /// <summary>
    /// A new direction for a bullet in flight (before its first step, the first step applies it).
    /// </summary>
    public void Direction_Update(Vector2 newDirection)
    {
        direction = newDirection;
        Face();

        if (firstFrame)
        {
            Fly();
        }
    }

    public void SetSpeed(float newSpeed)
    {
        speedCur = newSpeed;

        if (firstFrame)
        {
            Fly();
        }
    }

    /// <summary>
    /// Sets the body's velocity from direction and speed. A frozen body (a waiting bomb) keeps
    /// still, and so does a bullet that is blowing up or sticks to an enemy.
    /// </summary>
    private void Fly()
    {
        if (exploding || attachedEnemy != null)
        {
            rigid.velocity = Vector2.zero;
            return;
        }

        rigid.velocity = direction * speedCur;
    }

    /// <summary>
    /// An active bomb is released from a frozen start and plays its idle loop until it blows up
    /// or goes back to the pool.
    /// </summary>
    public void ActivateBomb(bool state)
    {
        SoundIdle_Stop();

        if (!state)
        {
            return;
        }

        rigid.constraints = constraintsDefault;
        if (firstFrame)
        {
            Fly();
        }

        if (explodeIdleSoundType == ExplodeSoundType.Bomb)
        {
            soundInstance_Idle = sceneScript.soundScript.Play_Bomb_ActivatedLoop(gameObject);
        }
        else if (explodeIdleSoundType == ExplodeSoundType.BombTarget)
        {
            soundInstance_Idle = sceneScript.soundScript.Play_Bomb_Target_ActivatedLoop(gameObject);
        }
    }

    /// <summary>
    /// Whether the bullet can hit the player; off for the player's own and parried bullets.
    /// </summary>
    public void SetPlayerCollision(bool state)
    {
        playerCollision = state;
    }

    /// <summary>
    /// Faces the direction of flight: a rotated bullet turns to it, any other one flips its x
    /// scale to the side it flies to.
    /// </summary>
    private void Face()
    {
        Vector3 scale = transform.localScale;

        if (rotated)
        {
            transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            transform.localScale = new Vector3(Mathf.Abs(scale.x), scale.y, scale.z);
            return;
        }

        if ((direction.x < 0f && scale.x > 0f) || (direction.x > 0f && scale.x < 0f))
        {
            transform.localScale = new Vector3(scale.x * -1f, scale.y, scale.z);
        }
    }
    #endregion

    #region Hit
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (!coll.enabled || exploding || !gameObject.activeInHierarchy)
        {
            return;
        }

        GameObject obj = _coll.gameObject;

        // Player body (25) or shield (28)
        if (enemyBullet && playerCollision && (obj.layer == 25 || obj.layer == 28))
        {
            HitPlayer();
            return;
        }

        if (!enemyBullet && obj.layer == (int)LayerList.enemyLayer && obj.CompareTag("Enemy"))
        {
            OnTriggerEnter_Enemy(_coll);
            return;
        }

        if (!projection && !_coll.isTrigger && (obj.layer == 15 || obj.CompareTag("Wall")) && !IgnoresWall(_coll))
        {
            if (explode != null)
            {
                Explode_Start();
                return;
            }

            Destroy();
        }
    }

    /// <summary>
    /// Walls listed by the scene (IgnoreCollide_Bullet, doors set to let projectiles through) do
    /// not stop bullets.
    /// </summary>
    private bool IgnoresWall(Collider2D _coll)
    {
        if (sceneScript.listIgnoreBullets != null && sceneScript.listIgnoreBullets.Contains(_coll))
        {
            return true;
        }

        return sceneScript.listIgnorerCollisionWithProjectile.Exists(x => x == _coll);
    }

    /// <summary>
    /// A player bullet hitting an enemy; also called by DontGoThroughThings for a hit found between
    /// two steps. Each enemy is hit once per flight. A bomb blows up on it instead (a sticky bomb
    /// holds on to the enemy until then).
    /// </summary>
    public void OnTriggerEnter_Enemy(Collider2D _coll)
    {
        if (enemyBullet || exploding)
        {
            return;
        }

        Enemy enemy = _coll.GetComponent<Enemy>();
        if (enemy == null)
        {
            enemy = _coll.GetComponentInParent<Enemy>();
        }

        if (enemy == null || enemy.immuneToDamage || listHitEnemies.Contains(enemy))
        {
            return;
        }

        listHitEnemies.Add(enemy);

        if (explode != null)
        {
            if (bulletType == BulletTypes.StickyBomb)
            {
                attachedEnemy = enemy;
                enemy.Bullet_Attach(this);
                Fly();
            }

            Explode_Start();
            return;
        }

        int hitDirection = direction.x < 0f ? -1 : 1;
        float hitDamage = enemy.eShield.GetAfterShieldDamage(damage);

        enemy.TakeDamage(hitDamage);
        enemy.PlayerHit(hitDirection, hitDamage, forceUnit, AttackType.Ranged);

        sceneScript.soundScript.PlayHitMarker();
        sceneScript.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, hitDirection, enemy.transform.position.x, enemy.transform.position.y + 0.5f, (int)hitDamage);
        enemy.eCanvas.TakeDamageBulletEffect();

        Destroy();
    }

    /// <summary>
    /// An enemy bullet reaching the player. A trap's bullet first clears the trap's other bullets
    /// and starts its cooldown. Bombs blow up and leave the damage to the blast. An open shield
    /// facing the bullet parries it back when the parry window is on, and blocks it otherwise;
    /// anything else hurts the player.
    /// </summary>
    private void HitPlayer()
    {
        Player pScript = sceneScript.pScript;

        if (connectedTrap != null)
        {
            connectedTrap.DestroyProjectilesAndCooldown(this);
        }

        if (explode != null)
        {
            Explode_Start();
            return;
        }

        // A bullet flying left comes from the right, so the player must face right to meet it.
        bool facingBullet = pScript.cController.IsFacingRight() == (direction.x < 0f);

        if (pScript.shieldScript.shieldOpen && facingBullet)
        {
            if (pScript.shieldScript.CheckParryActive())
            {
                Parried(pScript);
                return;
            }

            pScript.shieldScript.Defence(damage);
            Destroy();
            return;
        }

        pScript.Damage(damage, DamageType.RangedWeapon);
        sceneScript.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, direction.x < 0f ? -1 : 1, pScript.transform.position.x, pScript.transform.position.y + 0.5f, (int)damage);

        Destroy();
    }

    /// <summary>
    /// Sent back the way it came as a player bullet, from in front of the shield.
    /// </summary>
    private void Parried(Player pScript)
    {
        pScript.shieldScript.Parry(true);

        float side = pScript.cController.IsFacingRight() ? 1f : -1f;
        transform.position = new Vector3(pScript.transform.position.x + pScript.shieldScript.bulletPosDiffX * side, transform.position.y, transform.position.z);

        direction = direction * -1f;
        originObjPos = pScript.transform.position;
        listHitEnemies.Clear();
        ChangeToPlayerBullet_Start();
        Face();
        Fly();
    }

    /// <summary>
    /// The Explode child runs the blast and sends the bullet back to the pool when it ends.
    /// </summary>
    private void Explode_Start()
    {
        exploding = true;
        Fly();
        SoundIdle_Stop();
        explode.ExplodeStartWithWarning();
    }
    #endregion

    #region Destroy
    private void SoundIdle_Stop()
    {
        if (sceneScript != null && sceneScript.soundScript != null)
        {
            sceneScript.soundScript.StopEventInstance(soundInstance_Idle);
        }

        soundInstance_Idle = default;
    }

    /// <summary>
    /// Clean-up before the bullet leaves the scene: its idle loop stops, and it lets go of the
    /// enemy it sticks to and the trap that fired it; pairs of colliders it was told to ignore are
    /// restored for its next use.
    /// </summary>
    public void BeforeDestroy()
    {
        SoundIdle_Stop();

        if (attachedEnemy != null)
        {
            attachedEnemy.Bullet_Detach(this);
            attachedEnemy = null;
        }

        if (connectedTrap != null)
        {
            connectedTrap.RemoveFromActiveProjectileList(this);
            connectedTrap = null;
        }

        if (dontGoThroughThings != null)
        {
            dontGoThroughThings.IgnoreCollision_RemoveAll();
        }

        exploding = false;
    }

    /// <summary>
    /// Back to the pool. A bullet already back (an explosion and a trap can both end it) is left
    /// alone.
    /// </summary>
    public void Destroy()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        BeforeDestroy();
        SetInitials();
        sceneScript.objectPool.ObjectDisableBackToList(gameObject, bulletType);
    }
    #endregion
}
