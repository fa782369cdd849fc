/*
 * Drives one enemy in a Unity 2D scene. Each physics step, FixedUpdate chooses between roaming,
 * walking to a set position, attacking and dodging, and Move then smooths the Rigidbody2D velocity
 * and sets the walk or run animator bool. Damage arrives through PlayerHit, BlastDamage, poison
 * ticks and TakeDamage, which lower health and stun health and fire the configured health, hit and
 * stun triggers; at zero health they call DestroyWithKilled. Destroy runs once per life, guarded
 * by destroyEntered, rolls drops, notifies the SceneController and then destroys, respawns or
 * idles the object. Flags such as beingHit, attackCancelled, stunActive, dodgeMove, flipping and
 * destroyEntered are shared by these paths, cleared by timed coroutines, and reset in OnEnable
 * when the object is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;
using Febucci.UI.Core;
using System;

/// <summary>
/// Extends Character, which supplies rBody, keycardPocket and the Awake called through base.Awake.
/// Every timer here is a coroutine on this MonoBehaviour, so disabling the GameObject stops all of
/// them; OnEnable has to reset the flags they would otherwise have cleared.
/// </summary>
public class Enemy : Character
{
    [Header("Enemy")]

    public int difficultyPoint;

    [Header("Type")]
    public EnemyType type;
    public BossType bossType;
    public int level;
    public bool hasUpperLevel;
    public string speakerID; //Speaker string ID for localization, also used by audio
    [Tooltip("Visual speaker name for text.")]
    public string speakerVisual;

    [Header("Stats/Values")]
    public float healthMin;
    public float healthMax;
    public float health;
    /// <summary>
    /// stunHealth counts down from stunMaxHealth under StaminaDamage, and at zero the enemy is
    /// stunned. FixedUpdate adds stunIncreaseSpeed times the upgrade and custom multipliers each
    /// physics step, and reaching stunMaxHealth calls StunDeactivate.
    /// </summary>
    public float stunMaxHealth;
    public float stunHealth;
    public float stunIncreaseSpeed;

    /// <summary>
    /// SetInitials puts Z at a random value in [defeaultPosZ, defeaultPosZ + 0.00999] plus level *
    /// 0.01, giving each level its own depth band. Example: defeaultPosZ 1 and level 2 give Z
    /// between 1.02 and 1.02999.
    /// </summary>
    public float defeaultPosZ;
    /// <summary>
    /// Read only for Fly enemies in FixedUpdate, where it lets the enemy keep moving while it sees
    /// the player even when it isn't facing them.
    /// </summary>
    public bool onPlayersSide;

    public DefenceStats defenceStats;

    /// <summary>
    /// When set, TakeDamage, BlastDamage, StaminaDamage, PlayerHit and PoisonDamage all return
    /// before any effect.
    /// </summary>
    public bool invincible;
    [Tooltip("Unlike invincible var, when char is immunte to immuneToDamage, it won't receive any hit (no effect, feedback, and obstacle to projectiles).")]
    public bool immuneToDamage;
    /// <summary>
    /// When false, FixedUpdate returns at once, so movement, attack choice and stun regeneration
    /// all pause. CreatePortalEffect clears it for 0.25 s and then restores the earlier value.
    /// </summary>
    public bool controlEnabled;
    public bool canMove;

    [SerializeField] float walkSpeed;
    public float runSpeed;
    /// <summary>
    /// roamSpeed is drawn once from this range in SetInitials. Each step, FixedUpdate uses
    /// roamSpeed, runSpeed or walkSpeed times fixedDeltaTime, and Move multiplies that by 10 to get
    /// the target X velocity.
    /// </summary>
    [SerializeField] Vector2 roamSpeedRange;
    float roamSpeed;
    public bool canRoam;
    public bool canRun;
    public bool canExplode;
    /// <summary>
    /// CheckForRun sets running once the horizontal distance to the player exceeds this. It never
    /// clears the flag; Running_Set(false) does that.
    /// </summary>
    public float runBeginMinRange;
    public bool roaming;
    public bool running;
    [Tooltip("When cinematic movement needed (other than walk).")]
    [SerializeField] bool cinematicMovementOn;

    /// <summary>
    /// The explosion starts when health * 100 / healthMax is at or below this. Example: healthMax
    /// 100, health 20 and a limit of 25 give 20 &lt;= 25, so ExplodeWithWarning runs.
    /// </summary>
    [Range(0f, 100f)] public float explodeHealthLimitPercent;

    [HideInInspector] public bool exploding;

    public int roamWaitBeforeTurnCool;
    [HideInInspector] public int roamWaitBeforeTurnCoolCur;
    [HideInInspector] public bool flipBeforeRoam;
    /// <summary>
    /// Seconds that beingHit stays true after a hit (recoverFromHitTime) or a shield contact
    /// (recoverFromShieldTime) before the recovery coroutines clear it.
    /// </summary>
    [SerializeField] float recoverFromHitTime;
    [SerializeField] float recoverFromShieldTime;

    /// <summary>
    /// While true, wall collisions keep the enemy's velocity, and SharpStop leaves velocity alone
    /// unless it is called with nonConditional, so knockback survives.
    /// </summary>
    [HideInInspector] public bool beingHit;
    [HideInInspector] public bool onPlayerHit;
    /// <summary>
    /// Set by the hit and launch cancels; it blocks normal walking in FixedUpdate until
    /// Coroutine_RecoverAfterAttackCancel clears it.
    /// </summary>
    [HideInInspector] public bool attackCancelled;
    /// <summary>
    /// While set, Move returns without touching velocity. FixedUpdate clears it, together with
    /// grounded being forced true, once velocity is exactly zero.
    /// </summary>
    [HideInInspector] public bool onNaturalFly;
    [HideInInspector] public bool deathByFalling;
    [HideInInspector] public bool deathByExplode;
    [HideInInspector] public bool deathByHammerLaunch;
    /// <summary>
    /// Set when death waits 0.15 s. Meanwhile SharpStop does nothing, and PlayerHit, BlastDamage
    /// and PoisonDamage still apply knockback after destroyEntered.
    /// </summary>
    bool delayedDeath;

    //Poison
    bool isPoison;
    /// <summary>
    /// Poison deals poisonDamage every poisonWaitTimeBetweenDamages seconds until a timer of
    /// poisonRecoverTime times the player's dodge-attack poison multiplier removes it. Example with
    /// defaults: up to four ticks of 3 damage over 4 s.
    /// </summary>
    [Header("Poison")] [Range(0f, 5f)] float poisonRecoverTime = 4;
    int poisonDamage = 3;
    float takeDamageMultiplier_Poison = 1f;
    float moveSpeed_PoisonMultiplier = 1f;
    float attackPreperationTime_PoisonMultiplier = 1f;
    float poisonWaitTimeBetweenDamages = 1f;
    Vector2 poisonDamageForce = new Vector2(0f, 10f);

    Coroutine coroutine_PoisonRecover;
    Coroutine coroutine_PoisonDamage;

    [Header("Effect")]
    [SerializeField] Vector2 effectTransformPos;
    [SerializeField] bool dontUsePortalEffect;

    [HideInInspector] public bool flipping;
    /// <summary>
    /// Handle of the pending FlipCoroutine, used with flipping so that FlipCoroutine_Stop can
    /// cancel it.
    /// </summary>
    [HideInInspector] public Coroutine flipCoroutine;
    [HideInInspector] public float moveSpeed;

    [Range(0f, 0.3f)]
    [SerializeField] float m_MovementSmoothing = 0.05f;
    [SerializeField] [Range(0f, 1f)] float afterAttackCancelWaitTime = 0.5f;
    /// <summary>
    /// SmoothDamp's running velocity, shared by Move and the dodge slide because both call
    /// SmoothDamp on rBody.velocity with this ref.
    /// </summary>
    Vector3 m_Velocity = Vector3.zero;

    //Enemy Merge
    [Header("Merge")]
    public bool canMerge;
    public bool inMerge;
    /// <summary>
    /// When a hit breaks a merge, MergeDisableWithForce multiplies the X force by a random value
    /// between x and y.
    /// </summary>
    public Vector2 inMergeHitForceMultiplier;
    public UnityEvent event_AfterMerge;

    //Dodge
    [Header("Dodge")]
    [Tooltip("Dodge after attack.")]
    public bool dodgingEnemy;
    [Tooltip("Dodge after getting hit.")]
    [SerializeField] bool dodgingEnemy_AfterHit;
    [SerializeField] bool canDodgeBack_AfterHit;
    [SerializeField] bool canDodgeForward_AfterHit;
    /// <summary>
    /// Compared with UnityEngine.Random.Range(0, 101), an int from 0 to 100 inclusive. A value of
    /// 30 dodges on 31 of 101 rolls, and even 0 still dodges on a roll of 0.
    /// </summary>
    [SerializeField] [Range(0, 100)] float dodgeRandomValue_AfterHit;
    /// <summary>
    /// SetInitials turns this into slideSpeedBack (-slideSpeed, 0) and slideSpeedForward
    /// (slideSpeed, 0), which are world-space X directions chosen by facing in DodgeBack and
    /// DodgeForward.
    /// </summary>
    public float slideSpeed;
    Vector2 slideSpeedBack;
    Vector2 slideSpeedForward;
    /// <summary>
    /// Counted in FixedUpdate steps. AfterDodgeDecided resets the counter to 0, and each step adds
    /// 1 until the counter exceeds this. With 20, the slide is driven for 21 steps and DodgeCancel
    /// runs on the 22nd.
    /// </summary>
    public float dodgeDistanceMaxCool;
    [Range(0.0f, 0.3f)] [SerializeField] float dodgeSmoothing;
    /// <summary>
    /// Each dodge step multiplies the target X speed by dodgeDecreaseOverTime, so the slide decays
    /// geometrically. Example: slideSpeed 10 and 0.9 give 9, 8.1, 7.29 and so on.
    /// </summary>
    [Range(0f, 1f)] [SerializeField] float dodgeDecreaseOverTime;
    [Range(0f, 1f)] [SerializeField] float dodgeDecreaseOverTimeMove;
    [HideInInspector] public bool dodgeMove;
    [HideInInspector] public bool dodgeMoveBack;
    [HideInInspector] public bool dodgeMoveForward;
    bool canDodgeAgain = true;
    float dodgeDistanceCoolCur;
    /// <summary>
    /// Snapshot of the player's active bullet colliders taken when a dodge starts. Collisions with
    /// them are ignored during the dodge and restored in DodgeCancel; bullets fired later aren't in
    /// the list and still collide.
    /// </summary>
    ArrayList bulletListOnDodge;
    Vector2 dodgeTargetPos;
    Vector3 dodgeTargetVelocity;
    Coroutine dodgeCoroutine;
    Coroutine dodgeEndCoroutine;

    [Header("Duck")]
    [SerializeField] Vector2 coll_duckOffset;
    [SerializeField] Vector2 coll_duckSize;
    Vector2 coll_Offset;
    Vector2 coll_Size;
    [SerializeField] Vector2 collTrigger_duckOffset;
    [SerializeField] Vector2 collTrigger_duckSize;
    Vector2 collTrigger_Offset;
    Vector2 collTrigger_Size;

    [Header("Take Damage")]
    [SerializeField] [Range(0.0f, 5f)] float takeDamageForceMultiplier_Melee;
    [SerializeField] [Range(0.0f, 5f)] float takeDamageForceMultiplier_Ranged;

    //stun
    [HideInInspector] public bool stunActive;
    /// <summary>
    /// Extra factor on stun regeneration. PlayerHit and RecoverFromStun reset it to 1.
    /// </summary>
    [HideInInspector] public float stunIncreaseSpeed_CustomMultiplier = 1f;

    //Attack
    [HideInInspector] public bool firstShoot = true;
    [HideInInspector] public float shootCool;
    /// <summary>
    /// Set only by DestroyWithKilled. It gates the health and ammo drops and spawnAfterDeathObj, so
    /// DestroyNormal and DestroyWithDelay remove the enemy without rewards.
    /// </summary>
    [HideInInspector] public bool killed;
    /// <summary>
    /// Set once by UpdateSlow when the enemy's viewport position is strictly inside 0 to 1 on both
    /// axes; it is never cleared here.
    /// </summary>
    [HideInInspector] public bool enteredScene;
    
    //After Death
    [Header("After Death")]
    public bool dropAmmo;
    [Tooltip("Drop other than its own weapon.")]
    [SerializeField] PickupTypes dropAmmoType;
    /// <summary>
    /// When this is 0 or less and dontDropAmmo is false, Destroy replaces it with the upgrade's
    /// ammo drop chance. A value of 100 or more skips the roll and always drops.
    /// </summary>
    [Range(0.0f, 100f)] [SerializeField] float dropAmmoChance;
    [SerializeField] bool dontDropAmmo;
    public bool dropCoin;
    [SerializeField] bool dontDestroyOnKill;
    [SerializeField] bool dontDropHealth;
    [SerializeField] GameObject spawnAfterDeathObj;
    /// <summary>
    /// When set, DestroyFromScene keeps the object, re-enables control and asks the enemy
    /// controller to spawn it again after spawnAgainAfterDeathDelay, at a point from
    /// spawnAgain_SpawnZone if one is assigned.
    /// </summary>
    [SerializeField] bool spawnAgainAfterDeath;
    [SerializeField] int spawnAgainAfterDeathDelay;
    [SerializeField] EnemySpawnZone spawnAgain_SpawnZone;
    public UnityEvent OnDeath_TriggerFunctions;

    //Merge Related
    [HideInInspector] public bool createdWithMerge;

    //Component
    [Header("Component")]
    public SpriteRenderer sColoredRenderer;

    public GameObject triggerObj;
    public BoxCollider2D triggerObjCol;

    public Weight weight;

    public GameObject meleeObj;
    [HideInInspector] public EnemyMelee meleeScript;
    public List<EnemyRangedWeapon> listRangedWeapon;
    /// <summary>
    /// One ranged muzzle. Fire sends bullets in the facing direction when forward is true and the
    /// opposite way when it is false, unless the weapon is rotated to point down or up.
    /// </summary>
    [System.Serializable]
    public class EnemyRangedWeapon
    {
        public GameObject rangedWeapon;
        public GameObject rangedWeaponMuzzle;
        public BulletTypes bulletType;
        public bool forward;

        public EnemyRangedWeapon()
        {
        }

        public EnemyRangedWeapon(GameObject rangedWeapon, GameObject rangedWeaponMuzzle, bool forward)
        {
            this.rangedWeapon = rangedWeapon;
            this.rangedWeaponMuzzle = rangedWeaponMuzzle;
            this.forward = forward;
        }
    }

    [System.Serializable]
    public class DefenceStats
    {
        [Tooltip("Decrease player's melee damage by percentage.")]
        public int meleeDefencePercentage;
    }

    public DodgeCheck dodgeCheckBack;
    public DodgeCheck dodgeCheckFront;
    public Explode explode;
    public EnemyBeam eBeam;

    [SerializeField] SpriteRenderer refRenderer;

    public SoundParent soundParent;

    public BoxCollider2D col;
    public Animator anim;
    public SpriteRenderer sRenderer;
    public GroundCheck groundController;
    [HideInInspector] public EnemyAnimation animScript;
    public EnemyTrigger eTrigger;
    public EnemySide sideScript;
    public EnemyEye eyeScript;
    public EnemyShield eShield;
    public Enemy_PlayerAwarenessMoves playerAwareness;
    public EnemySound eSound;
    public BodyParts bodyParts;
    public EnemyCanvas eCanvas;
    public EnemyAttackController attackController;
    public EnemyQuickEscape quickEscape;
    public Shake shakeScript;
    [HideInInspector] public EffectOnChar effectOnChar; //To Attach and move effects on enemy

    /// <summary>
    /// Filled from outside this class. UpdateSlow reads enemiesInRangeScript as Enemy instances
    /// when looking for merge partners, and MergeDisable empties both lists.
    /// </summary>
    [HideInInspector] public ArrayList enemiesInRange;
    [HideInInspector] public ArrayList enemiesInRangeScript;

    /// <summary>
    /// Destroy unparents this effect so that it isn't removed along with the enemy.
    /// </summary>
    [HideInInspector] public EffectAnimation attached_mergeEffect;

    [HideInInspector] public SceneController sceneController;
    [Header("Other")]
    public GameObject player;
    [HideInInspector] public Player pScript;
    [HideInInspector] public BossFunctions_Wrestler bossFunctions_Wrestler;
    [HideInInspector] public BossFunctions_Shotgun bossFunctions_Shotgun;

    bool alive = true;
    /// <summary>
    /// Makes Destroy run once per life; OnEnable clears it so that a respawned enemy can die again.
    /// </summary>
    bool destroyEntered;

    [Header("Trigger")]
    public List<HealthTrigger> listHealthTrigger;
    public List<TakeHitTrigger> listTakeHitTrigger;
    public List<StunTrigger> listStunTrigger;

    /// <summary>
    /// Base cancel. It disables the attack, ends any dodge, stops the flip and the attack
    /// controller coroutines, and resets the canvas. The variants below add stopping, hit animation
    /// or a recovery timer.
    /// </summary>
    public void CancelActions()
    {
        attackController.DisableAttack();
        DodgeCancel();
        StopCoroutines();
        eCanvas.ResetValues();
    }
    public void CancelActions_WithStop()
    {
        CancelActions();
        SharpStop(true, true, true);
    }
    /// <summary>
    /// Does nothing while exploding or stunned, so a hit leaves the explosion sequence and the stun
    /// animation in place. Otherwise it plays the hit trigger and sets attackCancelled, which
    /// blocks walking until the recovery coroutine clears it.
    /// </summary>
    public void CancelActions_WithHit()
    {
        if (exploding)
        {
            return;
        }
        if (stunActive)
        {
            return;
        }

        CancelActions();

        // A queued to_idle trigger is dropped here so it can't fire right after the hit trigger.
        anim.ResetTrigger("to_idle");
        anim.SetTrigger("hit");

        attackCancelled = true;
        RecoverAfterAttackCancel();
    }
    /// <summary>
    /// Unlike the hit cancel, this also runs while stunned. It sets the stun bool and adds 0.5 s,
    /// so recovery takes afterAttackCancelWaitTime + 0.5 (1 s with the default 0.5) plus the wait
    /// for landing.
    /// </summary>
    public void CancelActions_HammerLaunch()
    {
        if (exploding)
        {
            return;
        }

        CancelActions();

        anim.ResetTrigger("to_idle");
        anim.SetTrigger("hit");
        anim.SetBool("stun", true);

        attackCancelled = true;
        RecoverAfterAttackCancel(0.5f);
    }
    /// <summary>
    /// Used when a dodge starts. It skips DodgeCancel, since a dodge is about to begin, clears
    /// canvas effects without conditions, and stops even when control is off.
    /// </summary>
    public void CancelActions_ForDodge()
    {
        attackController.DisableAttack();
        StopCoroutines();
        eCanvas.ClearEffect_NoCondition();
        SharpStop(true, true, true);
    }
    /// <summary>
    /// Like the base cancel, but it clears canvas effects without conditions and starts a recovery
    /// with 0.5 s added, so the enemy stays blocked until it lands.
    /// </summary>
    public void CancelActions_ForLaunchFromPlatform()
    {
        attackController.DisableAttack();
        DodgeCancel();
        StopCoroutines();
        eCanvas.ClearEffect_NoCondition();
        RecoverAfterAttackCancel(0.5f);
    }

    /// <summary>
    /// Character's Awake runs first; SetInitials then caches components and may find nothing if the
    /// tagged camera parent isn't present yet, in which case later calls retry.
    /// </summary>
    private void Awake()
    {
        base.Awake();

        SetInitials();
    }
    /// <summary>
    /// Runs on every enable, including a respawn. It resets the hit, death and stun-multiplier
    /// flags, restarts the half-second UpdateSlow loop that disabling stopped, counts the enemy in
    /// sceneController.enemyCount and cancels any pending portal control restore.
    /// </summary>
    void OnEnable ()
    {
        SetInitials();

        Set_Alive(true);

        destroyEntered = false;

        attackController.attackActive = false;

        beingHit = false;
        attackCancelled = false;
        onPlayerHit = false;

        deathByFalling = false;
        deathByExplode = false;
        deathByHammerLaunch = false;

        delayedDeath = false;

        stunIncreaseSpeed_CustomMultiplier = 1f;

        SharpStop();

        // An enemy enabled while facing left has its canvas re-mirrored so that health UI isn't
        // shown flipped.
        if (transform.localScale.x < 0f)
        {
            eCanvas.ScaleAdjust();
        }
        eCanvas.ResetValues();

        if (player != null)
        {
            StartCoroutine(UpdateSlow(0.5f));
        }

        sceneController.enemyCount++;

        Coroutine_WaitAfterPortalEffect_Stop();

        // Fly enemies turn to face the player right away. lossyScale is used, so a flipped parent
        // counts toward the facing.
        if (type == EnemyType.Fly)
        {
            if (((pScript.transform.position.x < transform.position.x) && transform.lossyScale.x > 0)
                || ((pScript.transform.position.x > transform.position.x) && transform.lossyScale.x < 0))
            {
                InstantFlip();
            }
        }

        // A portal effect plays for normal spawns except Fly and Imposter types and at scene
        // start; merged enemies skip it once.
        if (!createdWithMerge)
        {
            if (type != EnemyType.Fly
                && type != EnemyType.Imposter
                && !sceneController.IsAtSceneStart())
            {
                CreatePortalEffect();
            }
        }
        else
        {
            createdWithMerge = false;
        }

        sceneController.SetInitials();
        if (sceneController.enemyController != null)
        {
            // If the scene alarm is already on and set to trigger all enemies, a newly enabled
            // enemy starts in alert mode.
            if (sceneController.enemyController.alarm)
            {
                if (sceneController.enemyController.triggerAllEnemies)
                {
                    eyeScript.AlertMode_Start();
                }
            }
        }
    }

    /// <summary>
    /// Bullets stuck to the enemy are parented to it so that they move with it; Destroy unparents
    /// them before the object goes away.
    /// </summary>
    List<Bullet> listAttachedBullet = new List<Bullet>();
    /// <summary>
    /// Duplicates are ignored, so a bullet is parented and listed only once.
    /// </summary>
    public void Bullet_Attach(Bullet bullet)
    {
        if (listAttachedBullet.Contains(bullet))
        {
            return;
        }

        bullet.transform.SetParent(transform);
        listAttachedBullet.Add(bullet);
    }

    /// <summary>
    /// With inLoop true the bullet is unparented but left in the list, because Destroy calls this
    /// from a foreach over the same list, and removing items there would make the enumeration
    /// throw. Destroy clears the list afterwards.
    /// </summary>
    public void Bullet_Detach(Bullet bullet, bool inLoop = false)
    {
        if (!listAttachedBullet.Contains(bullet))
        {
            return;
        }

        bullet.transform.SetParent(null);
        if (!inLoop)
        {
            listAttachedBullet.Remove(bullet);
        }
    }

    /// <summary>
    /// Returns at once once sceneController is set, which is why FixedUpdate, CheckForRun and
    /// Destroy call it freely. If no object tagged MainCameraParent exists, it sets nothing and the
    /// next call tries again. The random roam speed and Z offset are applied only on the first
    /// successful call.
    /// </summary>
    public void SetInitials ()
    {
        if (sceneController != null)
        {
            return;
        }

        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        if (mainCameraParent == null)
        {
            return;
        }
        sceneController = mainCameraParent.GetComponent<SceneController>();

        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        if (player != null)
        {
            pScript = player.GetComponent<Player>();
        }

        animScript = anim.GetComponent<EnemyAnimation>();

        if (meleeObj != null)
        {
            meleeScript = meleeObj.GetComponent<EnemyMelee>();
        }

        effectOnChar = GetComponent<EffectOnChar>();
        bossFunctions_Wrestler = GetComponent<BossFunctions_Wrestler>();
        bossFunctions_Shotgun = GetComponent<BossFunctions_Shotgun>();

        roamSpeed = UnityEngine.Random.Range(roamSpeedRange.x, roamSpeedRange.y);
        slideSpeedBack = new Vector2(slideSpeed * -1, 0);
        slideSpeedForward = new Vector2(slideSpeed, 0);

        // Original collider shapes are cached here for GetUpFromDuck.
        coll_Offset = col.offset;
        coll_Size = col.size;

        collTrigger_Offset = triggerObjCol.offset;
        collTrigger_Size = triggerObjCol.size;

        enemiesInRange = new ArrayList();
        enemiesInRangeScript = new ArrayList();
        bulletListOnDodge = new ArrayList();

        if (type != EnemyType.Imposter)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, UnityEngine.Random.Range(defeaultPosZ, defeaultPosZ + 0.00999f) + level * 0.01f);
        }

        sceneController.SetInitials();
    }

    /// <summary>
    /// Loops every time seconds for as long as the object is enabled. Each of the three checks has
    /// its own try block, so an exception in one is logged and neither skips the others nor ends
    /// the coroutine.
    /// </summary>
    IEnumerator UpdateSlow(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);

            try
            {
                Vector2 screenPoint = Camera.main.WorldToViewportPoint(transform.position);

                if (!enteredScene && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0f && screenPoint.y < 1)
                {
                    enteredScene = true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Enemy - UpdateSlow - 1 - " + e.Message);
            }

            try
            {
                if (!stunActive)
                {
                    // While not stunned and merging is active, each nearby enemy not yet queued
                    // for a merge is paired with this one, but only if both see the player,
                    // neither is in awareness movement and this enemy isn't dying.
                    if (sceneController.enemyMergeController.mergeSystemActive)
                    {
                        foreach (Enemy e in enemiesInRangeScript)
                        {
                            if (!sceneController.enemyMergeController.IsEnemyInMergeList(e))
                            {
                                if (eyeScript.seingPlayer && e.eyeScript.seingPlayer
                                    && !destroyEntered && !Get_AwarenessMovementActive() && !e.Get_AwarenessMovementActive())
                                {
                                    sceneController.enemyMergeController.AddToMerge(this, e);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Enemy - UpdateSlow - 2 - " + e.Message);
            }

            try
            {
                // Falling faster than 10 units per second downward shows the fall effect; the
                // check repeats every tick, not once.
                if (rBody.velocity.y < -10f)
                {
                    eCanvas.FallEffect();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Enemy - UpdateSlow - 3 - " + e.Message);
            }
        }
    }

    /// <summary>
    /// Step order: arrival check, cinematic freeze, run check, ground fix, movement choice, attack
    /// choice, dodge velocity, Move, then stun regeneration. newMoveSpeed stays 0 unless the
    /// movement branch sets it, so Move brakes toward a stop on any step where no movement is
    /// chosen.
    /// </summary>
    private void FixedUpdate()
    {
        float newMoveSpeed = 0f;
        if (!controlEnabled || deathByFalling)
        {
            return;
        }

        // Runs before the cinematic check so that an enemy walking to a point during a cinematic
        // still detects arrival and fires its event.
        CheckWalkToPos();

        SetInitials();
        // During a cinematic, an enemy that isn't walking to a point and has no cinematic movement
        // is stopped, its awareness move is cancelled, and the rest of the step, including stun
        // regeneration, is skipped.
        if (sceneController.cinematicController.inCinematic)
        {
            if (!isWalkToPos && !cinematicMovementOn)
            {
                if (rBody.velocity.x != 0 || anim.GetBool("walk"))
                {
                    SharpStop(false, true, true);
                }
                if (Get_AwarenessMovementActive())
                {
                    playerAwareness.Cancel();
                }
                return;
            }
        }

        CheckForRun();

        // A body that reports not grounded but has exactly zero velocity is treated as landed,
        // which also ends natural flight.
        if (!groundController.grounded && rBody.velocity == Vector2.zero)
        {
            groundController.grounded = true;
            onNaturalFly = false;
        }

        //Normal movements
        if (player != null)
        {
            if (!inMerge && sceneController.PreventPlay_IsAllowedToPlay())
            {
                if (!stunActive)
                {
                    float distance_x = player.transform.position.x - transform.position.x;
                    bool movementChecked = false;

                    // Movement is considered only while roaming or walking to a point, when the
                    // enemy isn't dying and isn't running into an obstacle, and when it either
                    // doesn't see the player or is out of attack range. Once this holds,
                    // movementChecked blocks the attack branch for this step even if no speed is
                    // set.
                    if (roaming || isWalkToPos)
                    {
                        if (!destroyEntered && !sideScript.IsRunningToObstacle())
                        {
                            if (!eyeScript.seingPlayer || isWalkToPos || (eyeScript.seingPlayer && !attackController.InAttackRange(distance_x)))
                            {
                                movementChecked = true;
                                if (!attackController.IsAnyAttackActive() && !dodgeMove)
                                {
                                    // A seen player is approached only while the enemy faces them
                                    // (or, for Fly, while it is on the player's side); otherwise a
                                    // flip is requested with a 0.1 s delay.
                                    if (!eyeScript.seingPlayer || isWalkToPos || (eyeScript.seingPlayer && ((player.transform.position.x > transform.position.x && transform.localScale.x > 0)
                                        || (player.transform.position.x < transform.position.x && transform.localScale.x < 0)
                                        || (type == EnemyType.Fly && onPlayersSide))))
                                    {
                                        if ((canMove && !attackCancelled) || isWalkToPos)
                                        {
                                            float newSpeed = 0f;
                                            // Speed choice: roam speed when it neither sees nor
                                            // searches for the player, run speed while running,
                                            // otherwise walk speed.
                                            if (!eyeScript.seingPlayer && !eyeScript.searchingEnemy)
                                            {
                                                newSpeed = roamSpeed;
                                            }                                            
                                            else if (running)
                                            {
                                                newSpeed = runSpeed;
                                            }
                                            else
                                            {
                                                newSpeed = walkSpeed;
                                            }

                                            // Example: walkSpeed 3 with fixedDeltaTime 0.02 gives
                                            // 0.06, which Move scales to a target X velocity of
                                            // 0.6; it is negated when facing left.
                                            newMoveSpeed = newSpeed * Time.fixedDeltaTime;

                                            if (transform.localScale.x < 0)
                                            {
                                                newMoveSpeed *= -1;
                                            }

                                            // If the enemy has passed the target while walking to
                                            // it, it turns back at once.
                                            if (isWalkToPos)
                                            {
                                                if ((transform.localScale.x > 0 && walkToPosX < transform.position.x)
                                                    || (transform.localScale.x < 0 && walkToPosX > transform.position.x))
                                                {
                                                    Flip(0f);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (eyeScript.seingPlayer)
                                        {
                                            Flip(0.1f);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Attack
                    if (!movementChecked && eyeScript.seingPlayer)
                    {
                        if (!dodgeMove)
                        {
                            if (distance_x < 0)
                            {
                                distance_x *= -1;
                            }
                            float distance_Y = player.transform.position.y - transform.position.y;
                            if (distance_Y < 0)
                            {
                                distance_Y *= -1;
                            }
                            attackController.DetermineAttackMove();
                        }
                    }

                    // The dodge slide overrides velocity through SmoothDamp toward a decaying
                    // target X while keeping the current Y. It ends through DodgeCancel once the
                    // step counter passes dodgeDistanceMaxCool.
                    if (dodgeMove)
                    {
                        if (dodgeDistanceCoolCur > dodgeDistanceMaxCool)
                        {
                            DodgeCancel();
                        }
                        else
                        {
                            dodgeDistanceCoolCur += 1;
                            float newSpeed = dodgeTargetVelocity.x * dodgeDecreaseOverTime;
                            if ((newSpeed > 0f && newMoveSpeed < 0f) || (newSpeed < 0f && newMoveSpeed > 0f))
                            {
                                newSpeed *= dodgeDecreaseOverTimeMove;
                            }

                            dodgeTargetVelocity = new Vector3(newSpeed, rBody.velocity.y, dodgeTargetVelocity.z);
                            rBody.velocity = Vector3.SmoothDamp(rBody.velocity, dodgeTargetVelocity, ref m_Velocity, dodgeSmoothing);
                        }
                    }
                }
                else
                {
                    WalkAnimState(false);
                }
            }
        }

        Move(newMoveSpeed);

        // Example: stunMaxHealth 100 from 0 with speed 0.5 and both multipliers at 1 takes 200
        // physics steps to refill and call StunDeactivate. The same path runs after partial
        // stamina damage, where StunDeactivate only refills and resets the multiplier.
        if (stunHealth < stunMaxHealth)
        {
            stunHealth += stunIncreaseSpeed * sceneController.pScript.GetUpgrade_StunMultiplier() * stunIncreaseSpeed_CustomMultiplier;
            if (stunHealth >= stunMaxHealth)
            {
                StunDeactivate();
            }
            else
            {
                CheckAndClearStunUI_Early();
            }
        }
    }
    /// <summary>
    /// Stores moveSpeed (DodgeBack reads it to pick a direction) and eases horizontal velocity
    /// toward moveSpeed * 10, keeping vertical velocity. moving is only set here and is cleared by
    /// SharpStop.
    /// </summary>
    private void Move(float _moveSpeed)
    {
        if (onNaturalFly)
        {
            return;
        }

        moveSpeed = _moveSpeed * Poison_GetMoveSpeedMultiplier();

        Vector3 targetVelocity = new Vector2(moveSpeed * 10f, rBody.velocity.y);
        // And then smoothing it out and applying it to the character
        rBody.velocity = Vector3.SmoothDamp(rBody.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

        if (moveSpeed != 0)
        {
            WalkAnimState(true);
            moving = true;
        }
        else
        {
            WalkAnimState(false);
        }
    }

    [HideInInspector] public bool moving;
    /// <summary>
    /// Once running is set it stays set until Running_Set(false), which is called from SharpStop,
    /// hit recovery and dodge start.
    /// </summary>
    public void CheckForRun()
    {
        if (!canRun)
        {
            return;
        }

        SetInitials();
        if (player == null)
        {
            return;
        }

        float distX = player.transform.position.x - transform.position.x;
        if (distX < 0)
            distX *= -1;

        if (distX > runBeginMinRange)
            running = true;
    }

    /// <summary>
    /// Ignored when the enemy can't move and isn't walking to a point. While the player is seen or
    /// searched for and the enemy is running, the run bool is driven; otherwise the walk bool is.
    /// The other bool is turned off, so at most one of them is on after the call. Starting to move
    /// on the ground ends any jump attack.
    /// </summary>
    public void WalkAnimState(bool state)
    {
        if (!canMove && !isWalkToPos)
        {
            return;
        }

        if (eSound != null)
        {
            eSound.Sound_Walk(state);
        }
        if (eyeScript.seingPlayer 
            || eyeScript.searchingEnemy)
        {
            if (running)
            {
                if (anim.GetBool("walk"))
                {
                    anim.SetBool("walk", false);
                }

                if (anim.GetBool("run") != state)
                {
                    anim.SetBool("run", state);
                }
            }
            else
            {
                if (anim.GetBool("walk") != state)
                {
                    if (anim.GetBool("run"))
                    {
                        anim.SetBool("run", false);
                    }
                    anim.SetBool("walk", state);
                }
            }
        }
        else
        {
            if (anim.GetBool("walk") != state)
            {
                if (anim.GetBool("run"))
                {
                    anim.SetBool("run", false);
                }
                anim.SetBool("walk", state);
            }
        }

        if (state)
        {
            if (groundController.grounded)
            {
                animScript.JumpAttackEnd();
            }
        }
    }

    /// <summary>
    /// The animation is updated before running changes. Running_Set(false) on a running enemy
    /// therefore goes through the run branch and turns the run bool off before the flag drops.
    /// </summary>
    public void Running_Set(bool state)
    {
        WalkAnimState(state);
        running = state;
    }

    bool isWalkToPos;
    float walkToPosX;
    [Header("Walk To Pos")]
    [SerializeField] UnityEvent event_AfterWalkToPos;
    /// <summary>
    /// Starts a scripted walk toward posX. The enemy turns at once if the target is behind it,
    /// cancels current actions, and FixedUpdate moves it even when canMove is false or it is not
    /// facing the player.
    /// </summary>
    public void WalkToPos(float posX)
    {
        isWalkToPos = true;
        walkToPosX = posX;

        if ((transform.localScale.x > 0 && walkToPosX < transform.position.x)
            || (transform.localScale.x < 0 && walkToPosX > transform.position.x))
        {
            Flip(0f);
        }
        CancelActions();
    }
    /// <summary>
    /// Arrival is within 0.1 units on X. isWalkToPos is cleared before the event is invoked, so the
    /// event fires once per walk and may start a new WalkToPos.
    /// </summary>
    public bool CheckWalkToPos()
    {
        if (isWalkToPos)
        {
            if (HelperFunctions.GetDistance(transform.position.x, walkToPosX) <= 0.1f)
            {
                isWalkToPos = false;
                anim.SetBool("walk", false);
                anim.SetBool("run", false);
                event_AfterWalkToPos?.Invoke();
            }
        }

        return isWalkToPos;
    }
    /// <summary>
    /// Overrides both speeds, replacing the random roam speed picked in SetInitials.
    /// </summary>
    public void Set_WalkSpeed(float speed)
    {
        walkSpeed = speed;
        roamSpeed = speed;
    }
    public void CinematicMovementOn(bool state)
    {
        cinematicMovementOn = state;
    }

    public void SharpStop_NoCondition()
    {
        SharpStop(true, true, true);
    }
    /// <summary>
    /// Zeroes horizontal velocity, keeps vertical velocity, and stops the walk and run animations.
    /// It returns early when control is off (unless dontCheckControlEnabled is set), when dying by
    /// a fall or during a delayed death. Running is cleared whenever canRun, even if the stop
    /// itself is skipped. The velocity part runs only if the enemy was moving or dontCheckMovement
    /// is set, and while beingHit only with nonConditional, so hit knockback isn't cancelled.
    /// </summary>
    public void SharpStop(bool dontCheckMovement = false, bool nonConditional = false, bool dontCheckControlEnabled = false)
    {
        if ((!controlEnabled && !dontCheckControlEnabled) || deathByFalling || delayedDeath)
        {
            return;
        }

        if (canRun)
        {
            Running_Set(false);
        }

        if ((moving || dontCheckMovement) && (!beingHit || nonConditional))
        {
            animScript.Stop_AddForceCoroutine();
            animScript.Stop_AddForceCoroutine_Vertical();

            moving = false;
            rBody.velocity = new Vector2(0f, rBody.velocity.y);

            WalkAnimState(false);
        }
    }
    public void SharpStopY_NoCondition()
    {
        rBody.velocity = new Vector2(rBody.velocity.x, 0f);
    }

    /// <summary>
    /// A scale of 0 on X counts as facing right.
    /// </summary>
    public bool IsFacingRight()
    {
        if (transform.localScale.x >= 0)
            return true;
        return false;
    }

    /// <summary>
    /// Requests a turn after time seconds. It is refused when the eye script forbids flipping
    /// (unless walking to a point), during a dodge or while an add-force coroutine runs. A pending
    /// request is replaced only when the new delay is zero, so repeated 0.1 s requests from
    /// FixedUpdate don't keep restarting the timer.
    /// </summary>
    public void Flip(float time)
    {
        if (!eyeScript.canFlip && !isWalkToPos)
            return;

        if (dodgeMove)
            return;

        if (animScript.coroutine_addForce != null)
        {
            return;
        }

        if (!flipping || time <= 0)
        {            
            FlipCoroutine_Stop();
            flipping = true;
            if (gameObject.activeInHierarchy)
            {
                flipCoroutine = StartCoroutine(FlipCoroutine(time));
            }
        }
    }
    /// <summary>
    /// Waits out any dodge before and after the delay, then re-checks. It gives up if an attack or
    /// stun is active, if a walk to a point is under way and the delay was longer than 0.1 s, or if
    /// the enemy already faces the seen player; otherwise it turns unless an awareness move is
    /// active. Each exit path clears flipping and the handle.
    /// </summary>
    IEnumerator FlipCoroutine(float time)
    {
        if (dodgeMove)
        {
            yield return new WaitUntil(() => !dodgeMove);
        }

        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }

        if (dodgeMove)
        {
            yield return new WaitUntil(() => !dodgeMove);
        }

        if (player != null)
        {
            if (attackController.attackActive || stunActive || (isWalkToPos && time > 0.1f))
            {
                flipping = false;
                flipCoroutine = null;
                yield break;
            }

            if (eyeScript.seingPlayer)
            {
                if ((transform.localScale.x > 0 && transform.position.x < player.transform.position.x)
                    || (transform.localScale.x < 0 && transform.position.x > player.transform.position.x))
                {
                    flipping = false;
                    flipCoroutine = null;
                    yield break;
                }
            }

            if (!Get_AwarenessMovementActive())
            {
                InstantFlip();
            }
        }

        flipping = false;
        flipCoroutine = null;
    }
    void FlipCoroutine_Stop()
    {
        if (!flipping)
        {
            return;
        }

        if (flipCoroutine == null)
        {
            return;
        }

        StopCoroutine(flipCoroutine);
        flipping = false;
        flipCoroutine = null;
    }

    public void CancelFlip()
    {
        FlipCoroutine_Stop();
    }

    /// <summary>
    /// Turns immediately by negating localScale.x. The melee and fire preparation triggers are
    /// cleared so they can't fire after the turn, and motion is stopped, wall contact cleared and
    /// the canvas re-mirrored.
    /// </summary>
    public void InstantFlip()
    {
        if (!eyeScript.canFlip && !isWalkToPos)
            return;

        if (dodgeMove)
            return;

        anim.ResetTrigger("melee_before_prep");
        anim.ResetTrigger("fire_before_prep");

        SharpStop();
        sideScript.WallOnContact_Clear();
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        eCanvas.ScaleAdjust();
        flipBeforeRoam = false;

        if (eSound != null)
        {
            eSound.Sound_ChangDirection();
        }
    }

    public void LookAtPlayer()
    {
        SetInitials();
        LookAtObj(sceneController.player.transform);
    }
    /// <summary>
    /// Does nothing when the enemy already faces the target. With equal X neither facing test
    /// passes, so the enemy turns.
    /// </summary>
    public void LookAtObj(Transform lookObj)
    {
        if ((IsFacingRight() && transform.position.x < lookObj.position.x)
            || (!IsFacingRight() && transform.position.x > lookObj.position.x))
        {
            return;
        }

        SetInitials();
        InstantFlip();
    }

    #region Player Attack Related
    /// <summary>
    /// Impulse away from the facing direction: with localScale.x of 1 it is (-5, 10).
    /// </summary>
    void ParryForce()
    {
        if (!controlEnabled)
            return;

        rBody.AddForce(new Vector2(5f * -transform.localScale.x, 10), ForceMode2D.Impulse);
    }
    /// <summary>
    /// The parry's electric damage goes to health through BlastDamage and to stun through
    /// StaminaDamage with the same amount; the hit effect is attached to effectOnChar so that it
    /// follows the enemy.
    /// </summary>
    public void ParryElectricDamage_ByPlayer(bool resetForceVelocity = true)
    {
        float damage = sceneController.pScript.shieldScript.parryElectricDamage;
        BlastDamage(damage, transform.position, sceneController.pScript.shieldScript.parryElectricForce, false, resetForceVelocity);
        StaminaDamage(damage);
        GameObject effectObj0 = sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, effectOnChar.transform.position.x, effectOnChar.transform.position.y, -5.9f);
        effectOnChar.Add_DetachOnDisable(effectObj0);

        //Sound
        sceneController.soundScript.Play_EnemyDamaged_Electric(transform.position);
    }

    /// <summary>
    /// Only one shield recovery timer runs at a time; a second contact during the wait doesn't
    /// extend it.
    /// </summary>
    void RecoverFromShield()
    {
        if (recoverFromShieldCoroutine == null)
        {
            recoverFromShieldCoroutine = StartCoroutine(RecoverFromShieldCoroutine(recoverFromShieldTime));
        }
    }
    IEnumerator RecoverFromShieldCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        beingHit = false;
        recoverFromShieldCoroutine = null;
    }

    /// <summary>
    /// The shield effect shows at once; the stun sprite, animation and damage follow 0.05 s later
    /// in the coroutine.
    /// </summary>
    public void ContactWithShield(bool parryActive, float toShieldDamage, float staminaDamage = 0f)
    {
        animScript.ShieldEffect(parryActive, toShieldDamage);
        StartCoroutine(Coroutine_ContactWithShield(parryActive, toShieldDamage, staminaDamage));        
    }
    IEnumerator Coroutine_ContactWithShield(bool parryActive, float toShieldDamage, float staminaDamage = 0f)
    {
        yield return new WaitForSeconds(0.05f);
        animScript.SpriteEffect("stun");

        anim.SetTrigger("shield_hit");
        RecoverFromShield();

        animScript.MeleeEnd();

        // On a parry the enemy is pushed back, and it takes stamina damage and the optional
        // electric damage only when it carries no shield of its own. On a plain block the player's
        // shield takes toShieldDamage instead.
        if (parryActive)
        {
            if (!eShield.GetHasShield())
            {
                StaminaDamage(staminaDamage);
            }

            ParryForce();

            if (sceneController.pScript.shieldScript.parryElectric
                && !eShield.GetHasShield())
            {
                ParryElectricDamage_ByPlayer();
            }
        }
        else
        {
            pScript.shieldScript.Damage(toShieldDamage);
        }
    }
    #endregion

    /// <summary>
    /// Spawns a pooled bullet at the muzzle of each active ranged weapon. If the pool returns
    /// nothing, the whole method returns, so weapons later in the list don't fire on that call.
    /// </summary>
    public void Fire()
    {
        animScript.Warning(false);

        foreach (EnemyRangedWeapon erw in listRangedWeapon)
        {
            if (erw.rangedWeapon.activeInHierarchy)
            {
                Vector2 aimPoint;

                bool downOrUp = false;
                // A weapon rotated between 45 and 135 or between 225 and 315 degrees fires
                // straight down; for example, both 90 and 270 give Vector2.down.
                if ((erw.rangedWeapon.transform.eulerAngles.z > 45 && erw.rangedWeapon.transform.eulerAngles.z < 135)
                || (erw.rangedWeapon.transform.eulerAngles.z > 225 && erw.rangedWeapon.transform.eulerAngles.z < 315))
                {
                    downOrUp = true;
                }
                if (downOrUp)
                {
                    aimPoint = new Vector2(erw.rangedWeaponMuzzle.transform.position.x, erw.rangedWeaponMuzzle.transform.position.y - 1f);
                }
                else if ((transform.localScale.x > 0 && erw.forward) || (transform.localScale.x < 0 && !erw.forward))
                {
                    aimPoint = new Vector2(erw.rangedWeaponMuzzle.transform.position.x + 1f, erw.rangedWeaponMuzzle.transform.position.y);
                }
                else
                {
                    aimPoint = new Vector2(erw.rangedWeaponMuzzle.transform.position.x - 1f, erw.rangedWeaponMuzzle.transform.position.y);
                }

                GameObject bulletObj = sceneController.objectPool.GetObj_Bullet(erw.bulletType, erw.rangedWeaponMuzzle.transform.position.x, erw.rangedWeaponMuzzle.transform.position.y);
                if (bulletObj == null)
                {
                    return;
                }

                Vector2 direction;
                if (downOrUp)
                {
                    direction = Vector2.down;
                }
                else
                {
                    // The aim point is one unit to the side of the muzzle, so the normalised
                    // direction is (1, 0) or (-1, 0).
                    direction = (aimPoint - (Vector2)erw.rangedWeaponMuzzle.transform.position).normalized;
                }
                Bullet bullet = bulletObj.GetComponent<Bullet>();
                bullet.direction = direction;
                bullet.originObjPos = transform.position;
                bullet.ChangeToEnemyBullet_Start();

                // Shotgun kinds add two side bullets by rotating the direction by a quarter in
                // each perpendicular way. For (1, 0) the side directions are (1, 0.25) and (1,
                // -0.25); for (0, -1) they are (0.25, -1) and (-0.25, -1).
                if (type == EnemyType.Shotgun || type == EnemyType.ShotgunSpeedy || bossType == BossType.AlphaShotgun)
                {
                    BulletTypes bulletType = erw.bulletType;
                    sceneController.objectPool.GetObj_Effect(EffectType.MuzzleEffect_Shotgun, 1, erw.rangedWeaponMuzzle.transform.position.x, erw.rangedWeaponMuzzle.transform.position.y, 9999f);

                    float amountX, amountY;
                    amountX = amountY = 0.25f;
                    amountY *= direction.y;
                    amountX *= direction.x;

                    GameObject bulletObjRight = sceneController.objectPool.GetObj_Bullet(bulletType, erw.rangedWeaponMuzzle.transform.position.x, erw.rangedWeaponMuzzle.transform.position.y);
                    GameObject bulletObjLeft = sceneController.objectPool.GetObj_Bullet(bulletType, erw.rangedWeaponMuzzle.transform.position.x, erw.rangedWeaponMuzzle.transform.position.y);

                    Bullet bulletRight = bulletObjRight.GetComponent<Bullet>();
                    Bullet bulletLeft = bulletObjLeft.GetComponent<Bullet>();

                    bulletRight.direction = new Vector2(direction.x - amountY, direction.y + amountX);
                    bulletLeft.direction = new Vector2(direction.x + amountY, direction.y - amountX);

                    bulletRight.ChangeToEnemyBullet_Start();
                    bulletLeft.ChangeToEnemyBullet_Start();

                    bulletRight.originObjPos = transform.position;
                    bulletLeft.originObjPos = transform.position;
                }
            }
        }
    }

    protected void OnCollisionEnter2D(Collision2D coll)
    {
        try
        {
            // Touching layer 15 or an object tagged Wall stops the enemy dead, except when control
            // is off or while it is being hit, so knockback carries on. Exceptions here are
            // swallowed without logging.
            if (coll.gameObject.layer == 15 || coll.gameObject.CompareTag("Wall"))
            {
                if (!controlEnabled)
                {
                    return;
                }

                if (beingHit)
                    return;

                rBody.velocity = Vector2.zero;
            }
        }
        catch (Exception)
        {

        }
    }

    #region Get/Set Alive
    public bool Get_Alive()
    {
        return alive;
    }

    public void Set_Alive(bool state)
    {
        alive = state;
    }

    /// <summary>
    /// Only the lower bound is enforced here; callers such as GainHealth apply the upper cap. The
    /// canvas health display is refreshed on every call.
    /// </summary>
    public void Health_Set(float newHealth)
    {
        health = newHealth;
        if (health < healthMin)
        {
            health = healthMin;
        }

        eCanvas.Health_Update();
    }
    #endregion

    #region Damage
    /// <summary>
    /// Restarts the hit timer, so each new hit extends beingHit. An active quick escape is
    /// cancelled when no attack is running. If the object is inactive, no coroutine can start, so
    /// the attack is disabled instead.
    /// </summary>
    void RecoverFromHit()
    {
        RecoverFromHitCoroutine_Stop();

        if (quickEscape != null)
        {
            if (quickEscape.active
                && !attackController.attackActive)
            {
                quickEscape.EscapeCancel();
                eyeScript.Set_CanFlip(true);
            }
        }

        if (gameObject.activeInHierarchy)
        {
            recoverFromHitCoroutine = StartCoroutine(RecoverFromHitCoroutine(recoverFromHitTime));
        }
        else
        {
            attackController.DisableAttack();
        }
    }
    Coroutine recoverFromHitCoroutine;
    Coroutine recoverFromShieldCoroutine;
    /// <summary>
    /// After the delay the enemy may act again: beingHit and running are cleared, and it may dodge.
    /// </summary>
    IEnumerator RecoverFromHitCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        beingHit = false;
        Running_Set(false);

        CheckDodge_AfterHit();

        recoverFromHitCoroutine = null;
    }
    void RecoverFromHitCoroutine_Stop()
    {
        if (recoverFromHitCoroutine == null)
        {
            return;
        }

        StopCoroutine(recoverFromHitCoroutine);
        recoverFromHitCoroutine = null;
    }

    Coroutine coroutine_RecoverAfterAttackCancel;
    /// <summary>
    /// Any pending recovery is replaced, and the wait is afterAttackCancelWaitTime + extraTime. It
    /// does nothing while the object is inactive, so attackCancelled then stays set until OnEnable.
    /// </summary>
    void RecoverAfterAttackCancel(float extraTime = 0f)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        Coroutine_RecoverAfterAttackCancel_Stop();
        coroutine_RecoverAfterAttackCancel = StartCoroutine(Coroutine_RecoverAfterAttackCancel(afterAttackCancelWaitTime + extraTime));
    }
    /// <summary>
    /// The stun bool is held during the wait. Enemies other than FlyingRobot and DroneWatcher also
    /// wait until grounded, so an airborne enemy stays blocked until it lands. The stun bool stays
    /// on if a real stun began in the meantime.
    /// </summary>
    IEnumerator Coroutine_RecoverAfterAttackCancel(float time)
    {
        if (time > 0)
        {
            anim.SetBool("stun", true);
            yield return new WaitForSeconds(time);
        }

        if (type != EnemyType.FlyingRobot
            && type != EnemyType.DroneWatcher)
        {
            yield return new WaitUntil(() => groundController.grounded);
        }

        attackCancelled = false;
        if (!stunActive)
        {
            anim.SetBool("stun", false);
        }

        coroutine_RecoverAfterAttackCancel = null;
    }
    void Coroutine_RecoverAfterAttackCancel_Stop()
    {
        if (coroutine_RecoverAfterAttackCancel == null)
        {
            return;
        }

        StopCoroutine(coroutine_RecoverAfterAttackCancel);
        coroutine_RecoverAfterAttackCancel = null;
    }

    /// <summary>
    /// Ignores zero or negative amounts and full health, and caps the gain. Example: 90 of 100 plus
    /// 25 gives 100.
    /// </summary>
    public void GainHealth(float healthIncrease)
    {
        if (healthIncrease <= 0f)
        {
            return;
        }

        if (health >= healthMax)
        {
            return;
        }

        health += healthIncrease;
        if (health > healthMax)
        {
            health = healthMax;
        }
        Health_Set(health);
        HealthOnChangeTriggers_Check();

        eCanvas.HealthGainIconAnimOn();
    }

    /// <summary>
    /// Returns true when the enemy dies from this hit or was already at zero, and false otherwise
    /// or when invincible. Damage goes through the poison multiplier and the difficulty scaling
    /// before health is lowered, then stamina, then the health triggers.
    /// </summary>
    public bool TakeDamage(float damage, bool hasStunDamage = true, float stunDamage = 0f, bool fallDamage = false, bool hammerLaunch = false, bool pureExplode = false, bool purePoison = false)
    {
        if (invincible)
        {
            return false;
        }

        if (health <= 0f)
        {
            return true;
        }

        damage *= Poison_GetDamageMultiplier();
        damage = DifficultyValues.Calculate_PlayerDamage(damage);
        Health_Set(health - damage);

        // Stamina loss equals the damage unless stunDamage is positive. Example: damage 10 with
        // stunDamage 30 removes 30 stun health.
        if (hasStunDamage)
        {
            float dmg = damage;
            if (stunDamage > 0)
            {
                dmg = stunDamage;
            }
            StaminaDamage(dmg);
        }

        HealthOnChangeTriggers_Check();

        // Damage from falls, pure explosions and poison doesn't open the 0.5 s onPlayerHit window
        // that DestroyEffect uses to decide on the kill slow-down.
        if (!fallDamage && !pureExplode && !purePoison)
        {
            Coroutine_OnPlayerHit_Start();
        }

        if (hammerLaunch)
        {
            sceneController.comboController.ComboIncrease(ComboType.BatLaunch);
        }

        if (health <= 0f)
        {
            if (fallDamage)
            {
                deathByFalling = true;
            }

            if (pureExplode)
            {
                deathByExplode = true;
            }

            if (hammerLaunch)
            {
                deathByHammerLaunch = true;
            }

            // Passing hammerLaunch as the delay flag makes a hammer-launch kill leave the scene
            // 0.15 s later through Coroutine_DestroyFromScene.
            DestroyWithKilled(hammerLaunch);
            return true;
        }
        else
        {
            // For a surviving enemy, a hammer launch stuns it, with optional poison gas, and fall
            // damage counts toward the environmental combo.
            if (hammerLaunch)
            {
                CancelActions_HammerLaunch();

                if (SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.PoisonGas_OnHammerLaunch))
                {
                    StartCoroutine(Coroutine_PoisonGas());
                }
            }

            if (fallDamage)
            {
                sceneController.comboController.ComboIncrease(ComboType.EnvironmentalHit);
            }

            if (canExplode && !exploding)
            {
                if (health * 100 / healthMax <= explodeHealthLimitPercent)
                {
                    ExplodeWithWarning();
                }
            }

            if (groundController.grounded)
            {
                animScript.JumpAttackEnd();
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the explosion only if the explode bool isn't already set, so repeated hits below the
    /// limit don't restart it.
    /// </summary>
    public void ExplodeWithWarning()
    {
        if (!anim.GetBool("explode"))
        {
            attackController.ExplodeAnimStart();
        }
    }

    /// <summary>
    /// Applies a player hit: hit animation, optional turn, knockback, recovery timer and hit
    /// triggers. It doesn't change health; damage only scales the knockback. playerFlip gives the
    /// sign of the X force.
    /// </summary>
    public void PlayerHit(int playerFlip, float damage, Vector2 forceUnit, AttackType attackType, bool flipEnemy = true)
    {
        if (!controlEnabled
            || invincible)
        {
            return;
        }

        RecoverFromHitCoroutine_Stop();

        // Basic and DroneWatcher enemies are interrupted on every hit; other types keep their
        // current action.
        if (type == EnemyType.Basic
            || type == EnemyType.DroneWatcher)
        {
            CancelActions_WithHit();
        }

        if (!exploding)
        {
            anim.ResetTrigger("to_idle");

            animScript.SpriteEffect("hit");
            anim.SetTrigger("hit");
        }

        // Once destroy has begun, only the hit animation plays, unless death is delayed, in which
        // case knockback still applies.
        if (destroyEntered && !delayedDeath)
        {
            return;
        }

        beingHit = true;

        // While stunned, a running add-force coroutine is stopped so that the hit's impulse
        // applies on its own.
        if (stunActive && animScript.coroutine_addForce != null)
        {
            StopCoroutine(animScript.coroutine_addForce);
            animScript.coroutine_addForce = null;
        }

        //Flip if player sent attack from another side of the view and no attack is active
        if (attackType != AttackType.Ranged
            && flipEnemy)
        {
            if (!attackController.IsAnyAttackActiveWithoutRecover_BeingHit())
            {
                if ((transform.localScale.x < 0 && pScript.transform.localScale.x < 0) || (transform.localScale.x > 0 && pScript.transform.localScale.x > 0))
                {
                    if (!Get_AwarenessMovementActive())
                    {
                        InstantFlip();
                    }
                }
            }
        }

        if (bossType == BossType.GravityAnomaly)
        {
            forceUnit = Vector2.zero;
        }
        // Force is scaled by damage, then by the type multiplier, and Y is capped at 20. Example:
        // unit (1, 0.5), damage 10, melee multiplier 1.5 give (15, 7.5); unit (1, 3) with
        // multiplier 1 gives Y 30, capped to 20.
        forceUnit *= damage;
        if (attackType == AttackType.Melee)
        {
            forceUnit *= takeDamageForceMultiplier_Melee;
        }
        else if (attackType == AttackType.Ranged)
        {
            forceUnit *= takeDamageForceMultiplier_Ranged;
        }
        if (forceUnit.y > 20f)
        {
            forceUnit = new Vector2(forceUnit.x, 20f);
        }

        forceUnit = MergeDisableWithForce(forceUnit);

        if (forceUnit != Vector2.zero)
        {
            // The impulse is skipped while an animation add-force coroutine is driving the body,
            // unless the enemy is stunned.
            if (animScript.coroutine_addForce == null
                || stunActive)
            {
                rBody.AddForce(new Vector2(forceUnit.x * playerFlip, forceUnit.y), ForceMode2D.Impulse);
            }
        }

        Stun_CustomIncreaseMultiplier_Reset();

        RecoverFromHit();

        if (quickEscape != null)
        {
            quickEscape.IncreaseHitCount();
        }

        TakeHitTriggers_IncreaseAndCheck(attackType);
    }
    
    /// <summary>
    /// Knockback points away from pos: blastKick X is negated when the enemy is left of it.
    /// Example: kick (8, 5), enemy at X 2, blast at X 4 gives (-8, 5). By default velocity is
    /// zeroed first so that the kick isn't added to current motion.
    /// </summary>
    public void BlastDamage(float damage, Vector3 pos, Vector2 blastKick, bool pureExplode, bool resetVelocityBefore = true)
    {
        if (invincible)
        {
            return;
        }

        if (health <= 0f)
        {
            return;
        }

        if (resetVelocityBefore)
        {
            rBody.velocity = Vector2.zero;
        }

        Vector2 newBlastKick = blastKick;
        if (transform.position.x < pos.x)
        {
            newBlastKick.x *= -1;
        }

        // The merge breaks before the GravityAnomaly check, so that boss still leaves a merge even
        // though its knockback becomes zero.
        newBlastKick = MergeDisableWithForce(newBlastKick);

        if (type == EnemyType.Boss && bossType == BossType.GravityAnomaly)
        {
            newBlastKick = Vector2.zero;
        }

        if (newBlastKick != Vector2.zero)
        {
            rBody.AddForce(newBlastKick, ForceMode2D.Impulse);
        }

        if (destroyEntered
            && !delayedDeath)
        {
            return;
        }

        beingHit = true;
        animScript.SpriteEffect("hit");
        // Damage is reduced by the enemy's shield and then applied with stamina damage; the blood
        // particle amount is the resulting damage truncated to an int, sprayed opposite the
        // facing.
        damage = eShield.GetAfterShieldDamage(damage);
        TakeDamage(damage, true, 0f, false, false, pureExplode);

        int dir = 1;
        if (transform.lossyScale.x > 0f)
        {
            dir *= -1;
        }
        sceneController.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle180, dir, transform.position.x, transform.position.y + 0.5f, (int)damage);

        RecoverFromHit();

        // A non-boss enemy that isn't exploding is interrupted by a blast.
        if (!exploding
            && bossType == BossType.None)
        {
            attackController.DisableAttack();
            CancelActions_WithHit();
        }
    }

    /// <summary>
    /// Always leaves the merge. Only when the enemy was merged is the X force multiplied by a
    /// random value from inMergeHitForceMultiplier and the break effect played. Example: (10, 5)
    /// with range (1.5, 2) gives X between 15 and 20.
    /// </summary>
    public Vector2 MergeDisableWithForce(Vector2 forceUnit)
    {
        bool mergeStateAtStart = inMerge;
        MergeDisable();
        if (mergeStateAtStart)
        {
            forceUnit = new Vector2(forceUnit.x * UnityEngine.Random.Range(inMergeHitForceMultiplier.x, inMergeHitForceMultiplier.y), forceUnit.y);
            sceneController.enemyMergeController.BreakMergeEffect();
        }
        return forceUnit;
    }
    public void MergeDisable()
    {
        inMerge = false;
        enemiesInRange.Clear();
        enemiesInRangeScript.Clear();
    }

    /// <summary>
    /// Fires once when health reaches or drops below the threshold; Reset arms it again.
    /// </summary>
    [System.Serializable]
    public class HealthTrigger
    {
        [Tooltip("When health reaches below this, trigger custom event.")]
        public float health;
        public UnityEvent triggerEvent;

        [HideInInspector] public bool triggered;

        public void Reset()
        {
            triggered = false;
        }
    }
    /// <summary>
    /// Several triggers can fire in one call, in list order. Example: thresholds 75 and 50 with
    /// health falling from 100 to 40 fire both.
    /// </summary>
    private void HealthOnChangeTriggers_Check()
    {
        foreach (HealthTrigger ht in listHealthTrigger)
        {
            if (!ht.triggered)
            {
                if (health <= ht.health)
                {
                    ht.triggered = true;
                    ht.triggerEvent?.Invoke();
                }
            }
        }        
    }

    /// <summary>
    /// Counts hits of the matching attack type, or of any type when set to Any, and fires at
    /// hitCountReq.
    /// </summary>
    [System.Serializable]
    public class TakeHitTrigger
    {
        public AttackType attackType;
        public bool onLoop;
        public int hitCountReq;
        [HideInInspector] public int hitCountCur;
        public UnityEvent triggerEvent;

        [HideInInspector] public bool triggered;

        public void Reset()
        {
            hitCountCur = 0;
            triggered = false;
        }
    }
    /// <summary>
    /// For looping triggers, Reset zeroes the count and clears triggered before the event runs, so
    /// with hitCountReq 3 the event fires on hits 3, 6, 9 and so on. Non-looping triggers fire
    /// once.
    /// </summary>
    private void TakeHitTriggers_IncreaseAndCheck(AttackType attackType)
    {
        foreach (TakeHitTrigger tht in listTakeHitTrigger)
        {
            if (!tht.triggered)
            {
                if (tht.attackType == attackType || tht.attackType == AttackType.Any)
                {
                    tht.hitCountCur++;
                    if (tht.hitCountCur >= tht.hitCountReq)
                    {
                        tht.triggered = true;
                        if (tht.onLoop)
                        {
                            tht.Reset();
                        }
                        tht.triggerEvent?.Invoke();
                    }
                }
            }
        }
    }

    public void TakeHitTriggers_ResetAll()
    {
        foreach (TakeHitTrigger tht in listTakeHitTrigger)
        {
            tht.Reset();
        }
    }

    /// <summary>
    /// Ignored while invincible, already stunned, dead, or during an attack that is immune to stun.
    /// Stun health is clamped at 0, and reaching 0 starts the stun.
    /// </summary>
    public void StaminaDamage(float damage)
    {
        if (invincible || stunActive)
        {
            return;
        }

        if (health <= 0f)
        {
            return;
        }

        if (attackController.IsAttackImmuneToStun())
        {
            return;
        }

        stunHealth -= damage;
        if (stunHealth < 0f)
        {
            stunHealth = 0;
        }
        CheckStun();
    }

    void CheckStun()
    {
        if (stunHealth <= 0)
        {
            StunActivate();
        }
    }

    /// <summary>
    /// CancelActions and the stun effect run even when already stunned, which refreshes them; state
    /// changes and stun triggers happen only on the first activation. animScript is fetched here if
    /// SetInitials hasn't set it yet.
    /// </summary>
    public void StunActivate()
    {
        CancelActions();

        if (animScript == null)
        {
            animScript = anim.GetComponent<EnemyAnimation>();
        }
        animScript.StunEffect_Activate();

        if (stunActive)
        {
            return;
        }

        stunHealth = 0;
        stunActive = true;

        if (Get_AwarenessMovementActive())
        {
            playerAwareness.Cancel();
        }

        anim.ResetTrigger("to_idle");

        anim.SetBool("attackActive", false);
        anim.SetTrigger("hit");

        StunTriggers_Check();
    }
    /// <summary>
    /// Refills stun health and clears the stun. If an attack-cancel recovery is still pending, the
    /// stun bool is set back on, and that coroutine clears it when it ends.
    /// </summary>
    public void StunDeactivate()
    {
        stunHealth = stunMaxHealth;

        RecoverFromStun();

        if (coroutine_RecoverAfterAttackCancel != null)
        {
            anim.SetBool("stun", true);
        }
    }
    void RecoverFromStun()
    {
        stunActive = false;
        Stun_CustomIncreaseMultiplier_Reset();
        
        if (animScript != null)
        {
            animScript.StunEffect_Disable();
        }
    }
    public void Stun_CustomIncreaseMultiplier_Set(float value)
    {
        stunIncreaseSpeed_CustomMultiplier = value;
    }
    public void Stun_CustomIncreaseMultiplier_Reset()
    {
        Stun_CustomIncreaseMultiplier_Set(1f);
    }

    /// <summary>
    /// increaseSpeed cancels out, so the percentage is stunHealth / stunMaxHealth * 100; at 90 or
    /// above the stun icon is cleared early. Example: 92 of 100 clears it. A speed of 0 or less
    /// returns first, which also avoids a zero divisor.
    /// </summary>
    void CheckAndClearStunUI_Early()
    {
        if (stunIncreaseSpeed <= 0f)
        {
            return;
        }

        float increaseSpeed = stunIncreaseSpeed * sceneController.pScript.GetUpgrade_StunMultiplier();
        float percentage = stunHealth * increaseSpeed / (stunMaxHealth * increaseSpeed) * 100f;
        if (percentage < 90f)
        {
            return;
        }

        eCanvas.ClearEffect(EffectTypes.Stun);
    }

    /// <summary>
    /// Leaves stun health at 99 percent so regeneration ends the stun within a few steps. Example:
    /// max 100 gives 99, and speed 0.5 needs 2 steps.
    /// </summary>
    public void Stun_SetHealthToNearRecover()
    {
        stunHealth = (stunMaxHealth * 99f / 100f);
        eCanvas.ClearEffect_NoCondition();
    }

    /// <summary>
    /// Non-looping stun triggers fire on the first stun only; looping ones fire on every stun.
    /// </summary>
    void StunTriggers_Check()
    {
        foreach(StunTrigger st in listStunTrigger)
        {
            if (!st.triggered)
            {
                if (!st.onLoop)
                {
                    st.triggered = true;
                }
                st.triggerEvent?.Invoke();
            }
        }            
    }

    [System.Serializable]
    public class StunTrigger
    {
        public bool onLoop;
        public UnityEvent triggerEvent;

        [HideInInspector] public bool triggered;

        public void Reset()
        {
            triggered = false;
        }
    }


    #region Poison
    public bool Poison_Get()
    {
        return isPoison;
    }
    /// <summary>
    /// Reapplying poison restarts the recovery timer but keeps the running damage loop, so ticks
    /// don't double up.
    /// </summary>
    public void Poison_Apply()
    {
        isPoison = true;
        eCanvas.HealthColor_Poison();
        animScript.Effect_Set_Poison(isPoison);

        Coroutine_PoisonRecover_Stop();
        if (gameObject.activeInHierarchy)
        {
            coroutine_PoisonRecover = StartCoroutine(Coroutine_PoisonRecover());

            if (coroutine_PoisonDamage == null)
            {
                coroutine_PoisonDamage = StartCoroutine(Coroutine_PoisonDamage());
            }
        }
    }
    void Poison_Remove()
    {
        Coroutine_PoisonRecover_Stop();
        Coroutine_PoisonDamage_Stop();

        isPoison = false;
        eCanvas.HealthColor_Default();
        animScript.Effect_Set_Poison(isPoison);
    }
    IEnumerator Coroutine_PoisonRecover()
    {
        // Example: 4 s times a multiplier of 1.5 keeps the enemy poisoned for 6 s.
        float poisonTime = poisonRecoverTime * sceneController.pScript.dodgeAttackController.dodgeAttackAddPoisonTimeMultiplier;
        yield return new WaitForSeconds(poisonTime);
        Poison_Remove();
        coroutine_PoisonRecover = null;
    }
    void Coroutine_PoisonRecover_Stop()
    {
        if (coroutine_PoisonRecover == null)
        {
            return;
        }

        StopCoroutine(coroutine_PoisonRecover);
        coroutine_PoisonRecover = null;
    }
    /// <summary>
    /// These multipliers return 1, so poison leaves damage, move speed and attack preparation
    /// unchanged.
    /// </summary>
    float Poison_GetDamageMultiplier()
    {
        return 1f;
    }
    float Poison_GetMoveSpeedMultiplier()
    {
        return 1f;
    }
    public float Poison_GetAttackPreperationMultiplier()
    {
        return 1f;
    }
    /// <summary>
    /// The first tick comes one interval after poisoning. Ticks are pure poison damage, so they
    /// don't open the onPlayerHit window; they are skipped once the enemy is no longer alive.
    /// </summary>
    IEnumerator Coroutine_PoisonDamage()
    {
        int damageCount = 0;
        while (isPoison)
        {
            yield return new WaitForSeconds(poisonWaitTimeBetweenDamages);
            if (Get_Alive())
            {
                float _poisonDamage = poisonDamage;
                TakeDamage(_poisonDamage, true, 0f, false, false, false, true);
                damageCount++;
                bool firstDamage = damageCount > 1 ? false : true;

                PoisonDamage(firstDamage, _poisonDamage);
            }
        }
        coroutine_PoisonDamage = null;
    }
    void Coroutine_PoisonDamage_Stop()
    {
        if (coroutine_PoisonDamage == null)
        {
            return;
        }
        StopCoroutine(coroutine_PoisonDamage);
        coroutine_PoisonDamage = null;
    }
    /// <summary>
    /// Poison's hit response: a small upward impulse of (0, 10) (zero for GravityAnomaly), a merge
    /// break, a hit effect at a random offset mirrored when facing left, and a Poison-type hit
    /// count for the triggers.
    /// </summary>
    public void PoisonDamage(bool firstDamage, float poisonDamageCur)
    {
        if (!controlEnabled
            || invincible)
        {
            return;
        }

        if (destroyEntered
            && !delayedDeath)
        {
            return;
        }

        Vector2 newforce = poisonDamageForce;

        if (bossType == BossType.GravityAnomaly)
        {
            newforce = Vector2.zero;
        }

        newforce = MergeDisableWithForce(newforce);

        if (newforce != Vector2.zero)
        {
            if (animScript.coroutine_addForce == null
                || stunActive)
            {
                rBody.AddForce(newforce, ForceMode2D.Impulse);
            }
        }

        float randXPos = UnityEngine.Random.Range(-0.25f, 0.5f);
        float randYPos = UnityEngine.Random.Range(-0.5f, 0.5f);
        GameObject effectHit = sceneController.objectPool.GetObj_Effect(EffectType.HitEffect, 1,
            transform.position.x + randXPos, transform.position.y + 0.75f + randYPos, -6.1f);
        if (effectHit != null)
        {
            if (transform.lossyScale.x < 0)
            {
                effectHit.transform.localScale = new Vector3(-effectHit.transform.localScale.x, effectHit.transform.localScale.y, effectHit.transform.localScale.z);
            }
        }

        TakeHitTriggers_IncreaseAndCheck(AttackType.Poison);
    }
    /// <summary>
    /// After a short delay, spawns the VenomDodge attack toward the facing direction at the enemy's
    /// position.
    /// </summary>
    IEnumerator Coroutine_PoisonGas(float waitTime = 0.15f)
    {
        yield return new WaitForSeconds(waitTime);
        sceneController.objectPool.GetObj_UniqueAttack(UniqueAttackType.VenomDodge, IsFacingRight() ? 1 : -1, transform.position.x, transform.position.y);
    }
    #endregion

    #endregion

    #region Dodge
    public void DodgingEnemy_Set(bool state)
    {
        dodgingEnemy = state;
    }

    public void CheckDodge()
    {
        // The chance comes from the active attack's detail and uses the same inclusive 0 to 100
        // roll as dodgeRandomValue_AfterHit.
        if (dodgingEnemy && UnityEngine.Random.Range(0, 101) <= attackController.activeAttackDetail.dodgeRandomValue)
        {
            DodgeActivate();
        }
    }
    public void CheckDodge_AfterHit()
    {
        if (dodgingEnemy && dodgingEnemy_AfterHit)
        {
            if (UnityEngine.Random.Range(0, 101) <= dodgeRandomValue_AfterHit)
            {
                DodgeActivate(true);
            }
        }
    }

    /// <summary>
    /// Gate for both dodge paths: it needs dodging enabled and movement allowed, and no dodge or
    /// stun in progress.
    /// </summary>
    public void DodgeActivate(bool afterHit = false)
    {
        if (!dodgingEnemy || !canMove)
        {
            return;
        }

        if (dodgeMove)
        {
            return;
        }

        if (stunActive)
        {
            return;
        }

        Slide(afterHit);
    }

    /// <summary>
    /// Allowed directions come from the active attack, or from the after-hit fields when afterHit
    /// is set. With both allowed, a coin flip picks one; if the picked side is restricted, no dodge
    /// happens and the other side isn't tried. With neither allowed, nothing happens.
    /// </summary>
    void Slide(bool afterHit = false)
    {
        if (stunActive || !dodgingEnemy)
        {
            return;
        }

        bool dodgeDecided = false;

        if ((!afterHit && attackController.activeAttackDetail.canDodgeForward && attackController.activeAttackDetail.canDodgeBack)
            || (afterHit && canDodgeForward_AfterHit && canDodgeBack_AfterHit))
        {
            int rndDodgeType = UnityEngine.Random.Range(0, 2);

            if (rndDodgeType == 0)
            {
                if (dodgeCheckFront.IsDodgeRestricted())
                {
                    return;
                }
                dodgeDecided = DodgeForward();
            }
            else
            {
                if (dodgeCheckBack.IsDodgeRestricted())
                {
                    return;
                }
                dodgeDecided = DodgeBack();
            }
        }
        else if ((!afterHit && attackController.activeAttackDetail.canDodgeForward && !attackController.activeAttackDetail.canDodgeBack)
            || (afterHit && canDodgeForward_AfterHit && !canDodgeBack_AfterHit))
        {
            if (dodgeCheckFront.IsDodgeRestricted())
            {
                return;
            }
            dodgeDecided = DodgeForward();
        }
        else if ((!afterHit && !attackController.activeAttackDetail.canDodgeForward && attackController.activeAttackDetail.canDodgeBack)
            || (afterHit && !canDodgeForward_AfterHit && canDodgeBack_AfterHit))
        {
            if (dodgeCheckBack.IsDodgeRestricted())
            {
                return;
            }
            dodgeDecided = DodgeBack();
        }

        if (dodgeDecided)
        {
            AfterDodgeDecided();
        }
    }

    public void Slide_Forward()
    {
        bool dodgeDecided = DodgeForward();
        if (dodgeDecided)
        {
            AfterDodgeDecided();
        }
    }

    public void Slide_Back()
    {
        bool dodgeDecided = DodgeBack();
        if (dodgeDecided)
        {
            AfterDodgeDecided();
        }
    }

    /// <summary>
    /// Starts the dodge state: resets the step counter, marks the trigger object as dodging,
    /// ignores collisions with the bullets listed now, stops running and clears canvas effects.
    /// </summary>
    void AfterDodgeDecided()
    {
        if (stunActive || !dodgingEnemy)
        {
            return;
        }

        dodgeDistanceCoolCur = 0f;

        canDodgeAgain = false;
        eTrigger.Dodge_Set(true);

        bulletListOnDodge = new ArrayList(pScript.activeBulletList);
        foreach (BoxCollider2D bullet in bulletListOnDodge)
        {
            if (bullet == null)
            {
                continue;
            }
            Physics2D.IgnoreCollision(col, bullet, true);
        }

        Running_Set(false);

        dodgeMove = true;
        animScript.DodgeState(true);
        eCanvas.ClearEffect_NoCondition();

        sceneController.soundScript.Play_Enemy_Dodge(transform.position);
    }

    bool DodgeBack()
    {
        if (stunActive || !dodgingEnemy)
        {
            return false;
        }

        CancelActions_ForDodge();

        anim.ResetTrigger("to_idle");
        anim.ResetTrigger("hit");
        anim.SetBool("jump", false);
        anim.SetBool("dodge", true);
        anim.SetTrigger("dodge_back");
        dodgeMoveBack = true;

        // Back means away from facing or from current motion: moving right, or standing still
        // facing right, slides left at -slideSpeed, and the mirror case slides right.
        if (moveSpeed > 0 || (transform.localScale.x > 0 && moveSpeed == 0))
        {
            dodgeTargetVelocity = slideSpeedBack;
        }
        else if (moveSpeed < 0 || (transform.localScale.x < 0 && moveSpeed == 0))
        {
            dodgeTargetVelocity = slideSpeedForward;
        }

        if (dodgeCheckBack != null)
        {
            dodgeCheckBack.OnDodge_WallCheck();
        }

        return true;
    }
    bool DodgeForward()
    {
        if (stunActive || !dodgingEnemy)
        {
            return false;
        }

        CancelActions_ForDodge();

        anim.ResetTrigger("to_idle");
        anim.ResetTrigger("hit");
        anim.SetBool("jump", false);
        anim.SetBool("dodge", true);
        anim.SetTrigger("dodge_forward");
        dodgeMoveForward = true;

        // Forward follows facing; with an X scale of exactly 0 neither branch runs and the
        // previous target velocity is kept.
        if (transform.localScale.x > 0)
        {
            dodgeTargetVelocity = slideSpeedForward;
        }
        else if (transform.localScale.x < 0)
        {
            dodgeTargetVelocity = slideSpeedBack;
        }

        if (dodgeCheckFront != null)
        {
            dodgeCheckFront.OnDodge_WallCheck();
        }
        return true;
    }
    /// <summary>
    /// Cleanup runs even when no dodge is active, since CancelActions calls it. The end trigger is
    /// set now and the dodge bool drops one frame later in DodgeEndCoroutine. Bullet collisions are
    /// restored, and the enemy turns to face the player.
    /// </summary>
    public void DodgeCancel()
    {
        if (dodgeMove)
        {
            dodgeMove = false;
            animScript.DodgeState(false);
            if (dodgeMoveBack)
            {
                anim.SetTrigger("dodge_back_end");
            }
            else if (dodgeMoveForward)
            {
                anim.SetTrigger("dodge_forward_end");
            }
            anim.ResetTrigger("hit");
        }

        dodgeMoveBack = false;
        dodgeMoveForward = false;

        if (dodgeEndCoroutine != null)
            StopCoroutine(dodgeEndCoroutine);

        if (gameObject.activeInHierarchy)
        {
            dodgeEndCoroutine = StartCoroutine(DodgeEndCoroutine());
        }
        eTrigger.Dodge_Set(false);

        foreach (BoxCollider2D bullet in bulletListOnDodge)
        {
            if (bullet == null)
            {
                continue;
            }
            Physics2D.IgnoreCollision(col, bullet, false);
        }
        bulletListOnDodge.Clear();

        FinishSlide();

        if (dodgeCoroutine != null)
            StopCoroutine(dodgeCoroutine);
    }
    /// <summary>
    /// After a dodge the enemy turns toward the player unless its eye script is blind.
    /// </summary>
    void FinishSlide()
    {
        if (player == null)
        {
            return;
        }

        if (eyeScript.blind)
        {
            return;
        }

        if ((transform.localScale.x > 0 && transform.position.x > player.transform.position.x)
            || (transform.localScale.x < 0 && transform.position.x < player.transform.position.x))
        {
            InstantFlip();
        }
    }
    IEnumerator DodgeEndCoroutine()
    {
        yield return null;

        anim.ResetTrigger("dodge_back_end");
        anim.ResetTrigger("dodge_forward_end");
        anim.SetBool("dodge", false);
        dodgeEndCoroutine = null;
    }
    #endregion

    #region Duck
    /// <summary>
    /// Ducking shrinks both the physics collider and the trigger collider; both return to the
    /// cached shapes in GetUpFromDuck.
    /// </summary>
    public void Duck()
    {
        col.offset = coll_duckOffset;
        col.size = coll_duckSize;

        triggerObjCol.offset = collTrigger_duckOffset;
        triggerObjCol.size = collTrigger_duckSize;
    }

    public void GetUpFromDuck()
    {
        col.offset = coll_Offset;
        col.size = coll_Size;

        triggerObjCol.offset = collTrigger_Offset;
        triggerObjCol.size = collTrigger_Size;
    }
    #endregion

    #region Awareness Move
    public bool Get_AwarenessMovementActive()
    {
        if (playerAwareness == null)
        {
            return false;
        }
        return playerAwareness.Get_AwarenessMovementActive();
    }
    #endregion
    
    #region onPlayerHit
    Coroutine coroutine_OnPlayerHit;
    /// <summary>
    /// Each non-environmental damage restarts a 0.5 s window in which a death counts as caused by
    /// the player for DestroyEffect.
    /// </summary>
    void Coroutine_OnPlayerHit_Start()
    {
        onPlayerHit = true;
        if (coroutine_OnPlayerHit != null)
        {
            StopCoroutine(coroutine_OnPlayerHit);
        }
        coroutine_OnPlayerHit = StartCoroutine(Coroutine_OnPlayerHit());
    }
    IEnumerator Coroutine_OnPlayerHit()
    {
        yield return new WaitForSeconds(0.5f);
        onPlayerHit = false;
        coroutine_OnPlayerHit = null;
    }
    #endregion

    public void SetParent(Transform newParent)
    {
        if (transform.parent == newParent)
        {
            return;
        }
        transform.parent = newParent;
    }
    /// <summary>
    /// An enemy whose parent is inactive stays attached.
    /// </summary>
    public void FreeFromParent()
    {
        if (transform.parent != null
            && !transform.parent.gameObject.activeInHierarchy)
        {
            return;
        }

        transform.SetParent(null);
    }

    /// <summary>
    /// Returns true without checking when the eye script doesn't require turning before an attack.
    /// With equal X both tests fail, so it returns false.
    /// </summary>
    public bool IsFacingThePlayer()
    {
        if (!eyeScript.needToFlipBeforeAttack) return true;

        return (transform.position.x < player.transform.position.x && transform.localScale.x > 0)
            || (transform.position.x > player.transform.position.x && transform.localScale.x < 0);
    }
    public bool IsFacingThePlayer_NoCondition()
    {
        return (transform.position.x < player.transform.position.x && transform.localScale.x > 0)
            || (transform.position.x > player.transform.position.x && transform.localScale.x < 0);
    }

    #region Resurrect / Reset / Destroy
    public void Resurrect()
    {
        Set_Alive(true);
    }

    //Other
    public void CreatePortalEffect()
    {
        if (type == EnemyType.Fly
            || type == EnemyType.Imposter)
        {
            return;
        }

        if (dontUsePortalEffect)
        {
            return;
        }

        if (!deathByFalling)
        {
            SharpStop(true, true, true);
            attackController.DisableAttack();
        }
        else
        {
            Debug.Log("fallll " + gameObject);
        }

        sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy, 1, transform.position.x, transform.position.y + 0.35f, transform.position.z + 0.01f);
        anim.ResetTrigger("to_idle");
        anim.SetTrigger("portal_come");

        sceneController.soundScript.Play_Portal_Open(transform.position);

        coroutine_WaitAfterPortalEffect = StartCoroutine(Coroutine_WaitAfterPortalEffect(controlEnabled));
        controlEnabled = false;
        FreeFromParent();
        if (!deathByFalling)
        {
            rBody.velocity = Vector2.zero;
        }
    }
    Coroutine coroutine_WaitAfterPortalEffect;
    IEnumerator Coroutine_WaitAfterPortalEffect(bool beforeEffect_controlEnabled)
    {
        yield return new WaitForSeconds(0.25f);
        controlEnabled = beforeEffect_controlEnabled;
        coroutine_WaitAfterPortalEffect = null;
    }
    void Coroutine_WaitAfterPortalEffect_Stop()
    {
        if (coroutine_WaitAfterPortalEffect == null)
        {
            return;
        }

        StopCoroutine(coroutine_WaitAfterPortalEffect);
        coroutine_WaitAfterPortalEffect = null;
    }
    public void EnterPortal_WithTimeBreak()
    {
        sceneController.objectPool.GetObj_Effect(EffectType.Portal_TimeBreak, 1, transform.position.x, transform.position.y + 0.4f, transform.position.z + 0.01f);
        sceneController.soundScript.Play_Time_Break(transform.position);
        gameObject.SetActive(false);
    }

    //Set (mainly from tools)

    public void SetCanMove(bool state)
    {
        canRoam = state;
        roaming = state;
        canMove = state;
    }
    /// <summary>
    /// Cancels a pending portal restore first; otherwise, 0.25 s later it would overwrite the state
    /// set here.
    /// </summary>
    public void SetControlEnabled(bool state)
    {
        Coroutine_WaitAfterPortalEffect_Stop();
        controlEnabled = state;
        attackController.DisableAttack();
        SharpStop(true, true, true);
    }
    public void SetInvincible(bool state)
    {
        invincible = state;
    }
    public void SetImmuneToAttack(bool state)
    {
        immuneToDamage = state;
    }
    public void SetDontDestroyOnKill(bool state)
    {
        dontDestroyOnKill = state;
    }

    public bool GetSpawnAgainAfterDeath()
    {
        return spawnAgainAfterDeath;
    }
    public void SetSpawnAgainAfterDeath(bool state)
    {
        spawnAgainAfterDeath = state;
    }

    public void SetSpeakerName_Visual(string value)
    {
        speakerVisual = value;
    }

    /// <summary>
    /// Plays the portal effect and hides the object; OnEnable restores state if it is enabled
    /// again.
    /// </summary>
    public void DisableWithPortal()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        controlEnabled = false;
        sceneController.objectPool.GetObj_Effect(EffectType.PortalEnemy, 1, transform.position.x, transform.position.y + 0.35f, transform.position.z + 0.01f);
        gameObject.SetActive(false);
    }
    public void TransformToObj(GameObject objToTransform)
    {
        StartCoroutine(Coroutine_TransformToObj(objToTransform));
    }
    /// <summary>
    /// The replacement object is enabled 0.26 s after the transform effect, and this enemy is then
    /// disabled.
    /// </summary>
    IEnumerator Coroutine_TransformToObj(GameObject objToTransform)
    {
        GameObject effectObj = sceneController.objectPool.GetObj_Effect(EffectType.EnemyTransform, 1, transform.position.x + effectTransformPos.x, transform.position.y + effectTransformPos.y, -2.1f);
        yield return new WaitForSeconds(0.26f);
        objToTransform.SetActive(true);
        gameObject.SetActive(false);
    }

    public void StopCoroutines()
    {
        FlipCoroutine_Stop();
        attackController.StopCoroutines();
    }
    /// <summary>
    /// Ends through Destroy without killed set, so no drops or post-death spawn occur.
    /// </summary>
    public void DestroyWithDelay(float time)
    {
        StartCoroutine(DestroyCoroutine(time));
    }
    IEnumerator DestroyCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy();
    }
    public void DestroyWithKilled(bool isDelayed = false)
    {
        killed = true;
        Destroy(false, isDelayed);
    }
    public void DestroyNormal()
    {
        Destroy(false, false);
    }
    /// <summary>
    /// destroyStep records how far the method got, for the error log in the catch. At scene start
    /// it returns before marking destroyEntered, so the enemy survives and a later call can still
    /// destroy it.
    /// </summary>
    public void Destroy(bool isExplode = false, bool isDelayed = false)
    {
        if (destroyEntered)
        {
            return;
        }

        int destroyStep = 0;
        try
        {
            SetInitials();
            if (sceneController.IsAtSceneStart())
            {
                return;
            }
            destroyStep = 1;

            destroyEntered = true;

            if (isDelayed)
            {
                delayedDeath = true;
            }
            destroyStep = 2;

            if (killed)
            {
                bool dropHealth_Chance = false;

                // A health drop needs the player below maximum health, no ammo drop set on this
                // enemy and fewer pickups in the scene than the difficulty limit.
                if (!dontDropHealth && !dropHealth_Chance)
                {
                    if (sceneController.pScript.health < sceneController.pScript.healthMax)
                    {
                        if (!dropAmmo)
                        {
                            if (sceneController.HealthPickupsInScene_Count() < DifficultyValues.Calculate_HealthDropLimit(1))
                            {
                                // The drop happens when a roll from 0 to chanceMaxLimit beats
                                // chance. Example: player at 40 percent with one pickup in the
                                // scene gives chance 65; a limit of 100 minus 2 total pickups
                                // times a decrement of 10 gives 80, so 15 of 80 rolls drop.
                                float chance = sceneController.pScript.HealthPercent;

                                float chanceBonus = sceneController.HealthPickupsInScene_Count() * 25;
                                chance += chanceBonus;

                                float chanceMaxLimit = DifficultyValues.Calculate_HealthDropRateMaxLimit();
                                chanceMaxLimit -= (sceneController.healthPickupTotalCount * sceneController.healthPickupRndLimitDecrement);

                                if (chanceMaxLimit > 0)
                                {
                                    if (UnityEngine.Random.Range(0f, chanceMaxLimit) > chance)
                                    {
                                        dropHealth_Chance = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (dropHealth_Chance)
                {
                    sceneController.objectPool.GetObj_Pickup(PickupTypes.Health, transform.position);
                    sceneController.healthPickupTotalCount++;
                }

                if (!dontDropAmmo && dropAmmoChance <= 0f)
                {
                    dropAmmoChance = sceneController.upgradeData.GetUpgradeValue_AmmoDropChance();
                }

                if (!dontDropAmmo && dropAmmoChance > 0f)
                {
                    float rnd = 0;
                    // With a chance of 100 or more the roll stays 0 and the ammo always drops.
                    if (dropAmmoChance < 100)
                    {
                        rnd = UnityEngine.Random.Range(0, 101);
                    }

                    if (rnd <= dropAmmoChance)
                    {
                        PickupTypes ammoType = PickupTypes.Empty;

                        if (dropAmmoType != PickupTypes.Empty)
                        {
                            ammoType = dropAmmoType;
                        }
                        else
                        {
                            // Without a fixed ammo type, Pistol is always a candidate; Shotgun is
                            // added at a furthest level index of 45 or more and Revolver at 62 or
                            // more, and one is picked at random.
                            List<PickupTypes> listAmmo = new List<PickupTypes>()
                            {
                                PickupTypes.Pistol
                            };

                            if (SaveSystem.Load_Level().furthestLvlIndex >= 45)
                            {
                                listAmmo.Add(PickupTypes.Shotgun);
                            }

                            if (SaveSystem.Load_Level().furthestLvlIndex >= 62)
                            {
                                listAmmo.Add(PickupTypes.Revolver);
                            }

                            ammoType = listAmmo[UnityEngine.Random.Range(0, listAmmo.Count)];
                        }

                        if (ammoType != PickupTypes.Empty)
                        {
                            PickupTypes ammoTypeSpawn = ammoType;
                            // A sticky bomb drop spawns as a throwable pickup and is then set to
                            // hold a sticky bomb.
                            if (ammoType == PickupTypes.StickyBomb)
                            {
                                ammoTypeSpawn = PickupTypes.ThrowableObj;
                            }

                            GameObject drop = sceneController.objectPool.GetObj_Pickup(ammoTypeSpawn, transform.position);
                            
                            if (ammoType == PickupTypes.StickyBomb)
                            {
                                drop.GetComponentInChildren<Pickup>().ThrowableObj_SetObj(ThrowablePickupType.StickyBomb);
                            }
                        }
                    }
                }
            }
            destroyStep = 3;

            if (keycardPocket != null)
            {
                keycardPocket?.DropKeycards();
            }
            destroyStep = 4;

            if (pScript != null)
            {
                if (dropCoin)
                {
                    sceneController.coinController.Coin_Increase(this);
                }
            }
            destroyStep = 5;

            if (killed)
            {
                if (spawnAfterDeathObj != null)
                {
                    spawnAfterDeathObj.SetActive(true);
                }
            }
            destroyStep = 6;

            // Attached bullets that are still active are unparented so they don't leave with this
            // object, and the list is cleared after the loop.
            foreach (Bullet b in listAttachedBullet)
            {
                if (b == null) { continue; }
                if (!b.gameObject.activeInHierarchy) { continue; }

                Bullet_Detach(b, true);
            }
            listAttachedBullet.Clear();
            destroyStep = 7;

            if (attached_mergeEffect != null)
            {
                attached_mergeEffect.transform.SetParent(null);
                attached_mergeEffect = null;
            }
            destroyStep = 8;

            // The stun is ended before alive is cleared; the poison damage loop checks alive
            // before each tick.
            StunDeactivate();
            Set_Alive(false);

            sceneController.EnemyDie();
            destroyStep = 9;

            if (pScript != null)
            {
                pScript.meleeRange.PlayerMeleeRange_Remove(eCanvas.meleeRangeInput);
            }
            destroyStep = 10;

            // Delayed deaths leave the scene after 0.15 s, during which hits still apply
            // knockback.
            if (isDelayed)
            {
                StartCoroutine(Coroutine_DestroyFromScene(isExplode));
            }
            else
            {
                DestroyFromScene(isExplode);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(("Enemy - Destroy - " + name + " - Step: " + destroyStep + " - " + e.Message));
        }
    }

    /// <summary>
    /// An exploding Boomer skips the explosion sound here. Bosses use the boss slow-down and
    /// return. Other kills get the kill slow-down unless they came from a fall, or from an
    /// explosion or poison with no player hit in the last 0.5 s; those explosion and poison kills
    /// shake the camera instead.
    /// </summary>
    public void DestroyEffect()
    {
        if (type != EnemyType.Boomer)
        {
            sceneController.soundScript.PlayEnemyExplode(transform.position);
        }
        else if (!exploding)
        {
            sceneController.soundScript.PlayEnemyExplode(transform.position);
        }

        sceneController.objectPool.GetObj_Effect(EffectType.ExplodeEffect, 1, transform.position.x, transform.position.y, -5.9f);

        int dir = transform.localScale.x >= 0f ? 1 : -1;
        sceneController.bloodEffectController.CreateBloodParticle(BloodEffectType.Particle360, dir, transform.position.x, transform.position.y, 100);

        sceneController.uiController.FlashEffect(EffectTypes.Kill);

        if (type == EnemyType.Boss)
        {
            sceneController.pScript.KillSlowTime_Boss(this);
            return;
        }
        
        if (!deathByFalling
            && (!deathByExplode || onPlayerHit)
            && (!isPoison || onPlayerHit))
        {
            sceneController.pScript.KillSlowTime();
        }
        else
        {
            if (deathByExplode || isPoison)
            {
                sceneController.camShakeScript.ShakeIt(0.125f, 0.2f, Vector2.zero);
            }
        }
    }
    IEnumerator Coroutine_DestroyFromScene(bool isExplode = false)
    {
        yield return new WaitForSeconds(0.15f);
        DestroyFromScene(isExplode);
    }
    /// <summary>
    /// Final removal, run at once or after the delay. A hammer-launch death with the poison gas
    /// upgrade is marked as poisoned, so the gas attack spawns. Death events fire before the death
    /// effect, which explosions skip.
    /// </summary>
    void DestroyFromScene(bool isExplode = false)
    {
        if (type == EnemyType.Boss)
        {
            sceneController.bossKilled = true;

            if (bossType == BossType.GravityAnomaly)
            {
                AchievementManager.Achievement_Unlock(AchievementID.BossDefeat_GA);
            }
            else if (bossType == BossType.Wrestler)
            {
                AchievementManager.Achievement_Unlock(AchievementID.BossDefeat_Wrestler);
            }
            else if (bossType == BossType.AlphaShotgun)
            {
                AchievementManager.Achievement_Unlock(AchievementID.BossDefeat_AD);
            }
            else if (bossType == BossType.Artist)
            {
                AchievementManager.Achievement_Unlock(AchievementID.BossDefeat_Artist);
            }
        }

        if (!isPoison)
        {
            if (deathByHammerLaunch)
            {
                if (SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.PoisonGas_OnHammerLaunch))
                {
                    isPoison = true;
                }
            }
        }

        if (isPoison)
        {
            sceneController.objectPool.GetObj_UniqueAttack(UniqueAttackType.VenomDodge, IsFacingRight() ? 1 : -1, transform.position.x, transform.position.y);
        }

        effectOnChar.Detach_AllEffects();

        OnDeath_TriggerFunctions.Invoke();
        if (!isExplode)
        {
            DestroyEffect();
        }

        Poison_Remove();

        eCanvas.OnDeath();
        if (eBeam != null)
        {
            eBeam.Beam_Activate(false);
        }

        if (Get_AwarenessMovementActive())
        {
            playerAwareness.Cancel();
        }

        animScript.Sound_StopSoundInstances();
        if (eSound != null)
        {
            eSound.Stop_AllSounds();
        }
        animScript.SpriteRemnant_StopInstantly();
        if (sceneController.portalScript != null)
            sceneController.portalScript.RemoveFromEnemyList(this);

        // Respawning enemies get control back and are queued to spawn again. Enemies kept after
        // death lose the ability to attack and have their trigger object hidden. Both first clear
        // hit, stop and coroutine state.
        if (spawnAgainAfterDeath || dontDestroyOnKill)
        {
            if (spawnAgainAfterDeath)
            {
                controlEnabled = true;
            }
            else
            {
                attackController.canAttack = false;
            }
            beingHit = false;
            attackCancelled = false;
            SharpStop(true, true, true);
            attackController.DisableAttack();
            RecoverFromHitCoroutine_Stop();
            Coroutine_RecoverAfterAttackCancel_Stop();
            StopCoroutines();
            flipping = false;
            eCanvas.ClearEffect(true);

            if (spawnAgainAfterDeath)
            {
                Vector3 spawnPos = transform.position;
                if (spawnAgain_SpawnZone != null)
                {
                    spawnPos = spawnAgain_SpawnZone.GetSpawnPos();
                    spawnPos.z = transform.position.z;
                }
                sceneController.enemyController.SpawnEnemy(this, spawnPos, spawnAgainAfterDeathDelay);
            }
            else if (dontDestroyOnKill)
            {
                eTrigger.gameObject.SetActive(false);
            }
        }
        else if (!spawnAgainAfterDeath && !dontDestroyOnKill)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    #endregion
}
