using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player character. UserInput hands it the gameplay actions (InputAction_*); it keeps the move,
/// attack, shield, health and equipment state that the sibling scripts read and write
/// (CharacterController2D moves the body, PlayerAnimation receives the clips' events, PlayerTrigger,
/// PlayerSide and GroundCheck report contacts).
/// </summary>
public class Player : Character
{
    /// <summary>
    /// The main ranged weapon: a gun (Pistol, Shotgun, Revolver) or a throwable (Boomerang,
    /// StickyBomb), and its ammo. Empty means none.
    /// </summary>
    [System.Serializable]
    public class RangedWeapon
    {
        public PickupTypes weaponType = PickupTypes.Empty;
        public int ammo;
    }

    #region Inspector
    [Header("Player")]
    [Tooltip("A copy of the player in a flashback: it only plays animations.")]
    public bool past;
    [Tooltip("Face left when the level starts.")]
    public bool turnOnStart;

    [Header("Movement")]
    public float runSpeed = 40f;
    public float walkSpeed = 20f;
    [Tooltip("How fast runSpeedCur climbs to the move speed, in move speeds per second.")]
    [SerializeField] [Range(0f, 20f)] private float runAcceleration = 5f;

    [Header("Dodge")]
    [SerializeField] [Range(0f, 50f)] private float dodgeForce = 12f;
    [SerializeField] [Range(0f, 2f)] private float dodgeTime = 0.4f;

    [Header("Hit")]
    [Tooltip("Knockback of a hit; x points away from the attacker.")]
    [SerializeField] private Vector2 hitForce = new Vector2(4f, 3f);
    [SerializeField] [Range(0f, 3f)] private float hitRecoverTime = 0.5f;

    [Header("Health")]
    public float health;
    public float healthMax;
    [SerializeField] private float healthBase = 100f;
    [Tooltip("Added by the Health upgrade.")]
    [SerializeField] private float healthUpgradeValue = 25f;
    [Tooltip("Added by each full set of health pieces.")]
    [SerializeField] private float healthPieceSetValue = 25f;
    [SerializeField] private HealthWarningEffect healthWarningEffect;
    [Tooltip("Real seconds between death and the restart from the checkpoint.")]
    [SerializeField] [Range(0f, 10f)] private float deathRestartTime = 2f;

    [Header("Slow Time")]
    [SerializeField] [Range(0f, 1f)] private float killSlowTime_Value = 0.3f;
    [SerializeField] [Range(0f, 3f)] private float killSlowTime_Length = 0.4f;
    [SerializeField] [Range(0f, 1f)] private float killSlowTimeBoss_Value = 0.1f;
    [SerializeField] [Range(0f, 5f)] private float killSlowTimeBoss_Length = 2f;
    [SerializeField] [Range(0f, 1f)] private float hitSlowTime_Value = 0.7f;
    [SerializeField] [Range(0f, 1f)] private float hitSlowTime_Length = 0.1f;

    [Header("Upgrade")]
    [SerializeField] [Range(0f, 1f)] private float meleeDamagePerUpgrade = 0.25f;
    [SerializeField] [Range(0f, 1f)] private float meleeSpeedPerUpgrade = 0.15f;
    [SerializeField] [Range(0f, 1f)] private float stunPerUpgrade = 0.25f;

    [Header("Ranged")]
    [SerializeField] private Gun gunPistol;
    [SerializeField] private Gun gunShotgun;
    [SerializeField] private Gun gunRevolver;
    [SerializeField] [Range(1, 9)] private int shotgunPelletCount = 3;
    [Tooltip("Vertical direction step between two shotgun pellets.")]
    [SerializeField] [Range(0f, 1f)] private float shotgunSpread = 0.15f;
    [Tooltip("Where thrown objects leave the hand, x towards the facing.")]
    [SerializeField] private Vector2 throwPosDiff = new Vector2(0.5f, 0.5f);
    [Tooltip("Length of a throw, for weapons without a Gun.")]
    [SerializeField] [Range(0f, 2f)] private float throwTime = 0.3f;

    [Header("Component")]
    public BoxCollider2D coll;
    public BoxCollider2D collUp;
    public CircleCollider2D collDown;
    public SpriteRenderer sColoredRenderer;
    public GameObject effectHammer1;
    [Tooltip("The idle sprite, put back on landing.")]
    public Sprite playerSprite;
    #endregion

    #region State
    // Components found on the player and its children.
    [HideInInspector] public SceneController sceneController;
    [HideInInspector] public UIController uiController;
    [HideInInspector] public SoundController soundController;
    [HideInInspector] public CharacterController2D cController;
    [HideInInspector] public PlayerAnimation pAnim;
    [HideInInspector] public PlayerTrigger pTrigger;
    [HideInInspector] public PlayerSide pSide;
    [HideInInspector] public PlayerCanvas pCanvas;
    [HideInInspector] public PlayerAreaAttack pAreaAttack;
    [HideInInspector] public Animator anim;
    [HideInInspector] public SpriteRenderer sRenderer;
    [HideInInspector] public Shield shieldScript;
    [HideInInspector] public ShieldAttackController shieldAttackController;
    [HideInInspector] public DodgeAttackController dodgeAttackController;
    [HideInInspector] public BoomerangController boomerangController;
    [HideInInspector] public Melee meleeScript;
    [HideInInspector] public MeleeRange meleeRange;
    [HideInInspector] public BodyParts bodyParts;
    [HideInInspector] public EffectOnChar effectOnChar;
    [HideInInspector] public UIHologramPhone hologramPhone;
    [HideInInspector] public ReflectionConnection refConnection;
    [HideInInspector] public SoundParent soundParent;
    [HideInInspector] public GameObject groundCheckObj;
    [HideInInspector] public Dictionary<PickupTypes, Gun> dicGuns = new Dictionary<PickupTypes, Gun>();
    [HideInInspector] public FMOD.Studio.EventInstance soundInstance_Foot;

    // Movement
    [HideInInspector] public bool controlEnabled = true;
    [HideInInspector] public float moveSpeed;
    [HideInInspector] public float runSpeedCur;
    [HideInInspector] public float gravityScaleBeg;
    [HideInInspector] public float camExtraSpeed;
    [HideInInspector] public float lastPosY;
    [HideInInspector] public bool crouch;
    [HideInInspector] public bool dontInterruptCrouch;
    [HideInInspector] public bool allowCancel = true;
    [HideInInspector] public bool jump2Used;
    [HideInInspector] public bool fallingFromStuck;
    [HideInInspector] public bool collidingWithEnemy;
    [HideInInspector] public bool inCinematicMovement;
    [HideInInspector] public bool inPortalTrampoline;
    [HideInInspector] public PortalTrampoline portalTrampolineInRange;
    [HideInInspector] public Transform playerParent;

    // Dodge
    [HideInInspector] public bool dodgeMove;
    [HideInInspector] public bool dodgeAirUsed;
    [HideInInspector] public int consecutiveDodgeCount;
    [HideInInspector] public bool dodgeCountActive;
    [HideInInspector] public int dodgeCount;

    // Climb
    [HideInInspector] public bool climbing;
    [HideInInspector] public bool climbOnCooldown;
    [HideInInspector] public GameObject climbObj;

    // Melee
    [HideInInspector] public bool canMelee = true;
    [HideInInspector] public bool meleeAttack;
    [HideInInspector] public bool meleeAirUsed;
    [HideInInspector] public string meleeAttackType = "";
    [HideInInspector] public string meleeLastAttackType = "";
    [HideInInspector] public int meleeComboCount;
    [HideInInspector] public int meleeCount;
    [HideInInspector] public bool hammerSmash;
    [HideInInspector] public bool hammerSmashOnFly;

    // Ranged
    [HideInInspector] public RangedWeapon rangedWeapon_Main = new RangedWeapon();
    [HideInInspector] public ArrayList activeBulletList = new ArrayList();
    [HideInInspector] public Pickup activePickup;
    [HideInInspector] public bool fireAttack;
    [HideInInspector] public bool fireAttack_OnCombo;
    [HideInInspector] public bool fireCoroutineActive;
    [HideInInspector] public int fireCount;
    [HideInInspector] public ActionInMemoryType actionInMemory = ActionInMemoryType.Empty;

    // Shield
    [HideInInspector] public int totalParryCount;

    // Hit
    [HideInInspector] public bool beingHit;
    [HideInInspector] public bool flyingToDeath;

    // Equipment, from the equipment save
    [HideInInspector] public bool hasHammer;
    [HideInInspector] public bool hasHammerCombo;
    [HideInInspector] public bool hasHammerCombo2;
    [HideInInspector] public bool hasHammerCombo3;
    [HideInInspector] public bool hasRangedCombo;
    [HideInInspector] public bool hasDodgeCombo;
    private bool hasShield;

    /// <summary>
    /// Health in percent of the maximum, 0 to 100.
    /// </summary>
    public float HealthPercent
    {
        get { return healthMax > 0f ? health * 100f / healthMax : 0f; }
    }

    private PlayerMoveState moveState = PlayerMoveState.NoMovement;
    private UserInput userInput;
    private float horizontalMove;
    private bool jumping;
    private bool onlyWalk;
    private bool canMove = true;
    private bool canFire = true;
    private bool canMeleeAttack = true;
    private bool canJumpAndSlide = true;
    private float stunMultiplier = 1f;
    private float killSlowTimeEnd;
    private ThrowablePickupType throwableInMemory = ThrowablePickupType.Empty;
    private readonly List<Pickup> listPickupsInRange = new List<Pickup>();

    private Coroutine coroutine_Dodge;
    private Coroutine coroutine_Fire;
    private Coroutine coroutine_RecoverFromHit;
    private Coroutine coroutine_ParentExit;
    private Coroutine coroutine_Death;
    #endregion

    #region Initials
    protected new void Awake()
    {
        base.Awake();
        SetInitials();

        gravityScaleBeg = gravityScaleOnBeginning;
        moveSpeed = runSpeed;

        HealthMax_Update();
        health = healthMax;
    }

    /// <summary>
    /// Guarded: other scripts call it before reading the colliders, which can be before Awake.
    /// </summary>
    public void SetInitials()
    {
        if (cController != null)
            return;

        cController = GetComponent<CharacterController2D>();
        pAnim = GetComponent<PlayerAnimation>();
        anim = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        pTrigger = GetComponentInChildren<PlayerTrigger>(true);
        pSide = GetComponentInChildren<PlayerSide>(true);
        pCanvas = GetComponentInChildren<PlayerCanvas>(true);
        pAreaAttack = GetComponentInChildren<PlayerAreaAttack>(true);
        shieldScript = GetComponentInChildren<Shield>(true);
        shieldAttackController = GetComponentInChildren<ShieldAttackController>(true);
        dodgeAttackController = GetComponentInChildren<DodgeAttackController>(true);
        boomerangController = GetComponentInChildren<BoomerangController>(true);
        meleeScript = GetComponentInChildren<Melee>(true);
        meleeRange = GetComponentInChildren<MeleeRange>(true);
        bodyParts = GetComponentInChildren<BodyParts>(true);
        effectOnChar = GetComponentInChildren<EffectOnChar>(true);
        hologramPhone = GetComponentInChildren<UIHologramPhone>(true);
        refConnection = GetComponentInChildren<ReflectionConnection>(true);
        soundParent = GetComponentInChildren<SoundParent>(true);
        groundCheckObj = GetComponentInChildren<GroundCheck>(true).gameObject;

        dicGuns.Clear();
        if (gunPistol != null) dicGuns.Add(PickupTypes.Pistol, gunPistol);
        if (gunShotgun != null) dicGuns.Add(PickupTypes.Shotgun, gunShotgun);
        if (gunRevolver != null) dicGuns.Add(PickupTypes.Revolver, gunRevolver);

        // Crouching drops the upper collider.
        cController.m_CrouchDisableCollider = collUp;

        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();
        // Safe to call again; it makes sure the UI and sound references exist whatever woke first.
        sceneController.SetInitials();
        uiController = sceneController.uiController;
        soundController = sceneController.Get_SoundController();

        hasShield = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Shield);
        hasHammer = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer);
        hasHammerCombo = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo);
        hasHammerCombo2 = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo2);
        hasHammerCombo3 = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo3);
        hasRangedCombo = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Ranged_Combo);
        hasDodgeCombo = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Dodge_Combo);
    }

    private void Start()
    {
        if (past)
            return;

        userInput = Singleton<UserInput>.Instance;
        userInput.Player_Set(this);
        // The scene change before this level turned the controls off.
        userInput.ControlsEnable(true);

        UpgradeMelee_Update();
        RangedWeapon_UpdateGuns();

        uiController.weaponInfoHolder.weaponInfo_Hammer.SetWeaponInfoVisibility(hasHammer);
        uiController.weaponInfoHolder.weaponInfo_Shield.SetWeaponInfoVisibility(hasShield);

        // Turned at once, without the flip delay, so the camera starts on the right side.
        if (turnOnStart)
            cController.CheckForInstantFlip(-1f);
    }
    #endregion

    #region Update
    private void Update()
    {
        if (past)
            return;

        ReadMovementInput();
        CheckShieldHold();
        CheckActionInMemory();

        // The first air swing hangs in the air (PlayerAnimation.MeleeActive); once its hitbox is
        // out, later air swings fall normally.
        if (meleeAttack && meleeAttackType == "melee_jump" && !allowCancel && !cController.m_Grounded)
            meleeAirUsed = true;

        if (cController.m_Grounded)
        {
            fallingFromStuck = false;
            if (!jumping)
                jump2Used = false;
        }

        if (!inCinematicMovement && !inPortalTrampoline)
            MoveState_Update();

        anim.SetBool("grounded", cController.m_Grounded);
        anim.SetBool("crouch", crouch);
        anim.SetFloat("velocity_y", rBody.velocity.y);
    }

    private void FixedUpdate()
    {
        if (past || inCinematicMovement || inPortalTrampoline || climbing)
            return;

        // A jump is held until release or until its force has faded out.
        if (jumping && (!IsActionPressed(userInput == null ? null : userInput._jumpAction) || cController.m_JumpForceCur < 1f))
            jumping = false;

        // Dodges, hits, swings and the shield move the body with their own impulses; steering
        // would damp them away.
        if (dodgeMove || beingHit || shieldScript.shieldOpen || (meleeAttack && !allowCancel) || health <= 0f)
            return;

        cController.Move(horizontalMove * Time.fixedDeltaTime, crouch, jumping, rBody.velocity.y < 0f);
    }

    private void ReadMovementInput()
    {
        Vector2 move = Vector2.zero;
        if (userInput != null && userInput._moveAction != null)
            move = userInput._moveAction.ReadValue<Vector2>();

        if (!controlEnabled || !canMove || health <= 0f)
        {
            horizontalMove = 0f;
            runSpeedCur = 0f;
            if (!dontInterruptCrouch)
                crouch = false;
            return;
        }

        float dirX = Mathf.Abs(move.x) > 0.2f ? Mathf.Sign(move.x) : 0f;

        // The run builds up from zero after every stop or turn (the flip resets runSpeedCur).
        if (dirX == 0f)
            runSpeedCur = 0f;
        else
            runSpeedCur = Mathf.MoveTowards(runSpeedCur, moveSpeed, moveSpeed * runAcceleration * Time.deltaTime);

        horizontalMove = dirX * runSpeedCur;

        // Down on the ground crouches; under a low ceiling the player stays down.
        bool crouchInput = move.y < -0.5f && cController.m_Grounded && !dodgeMove;
        crouch = crouchInput || (crouch && cController.Dodge_OverlappingObstacleOnUp());
    }

    private void MoveState_Update()
    {
        PlayerMoveState state;

        if (dodgeMove)
            state = PlayerMoveState.Dodge;
        else if (!cController.m_Grounded && !climbing)
            state = rBody.velocity.y > 0.01f ? PlayerMoveState.Jump : PlayerMoveState.Fall;
        else if (horizontalMove != 0f && !crouch && !climbing)
            state = onlyWalk ? PlayerMoveState.Walk : PlayerMoveState.Run;
        else
            state = PlayerMoveState.NoMovement;

        MoveState_Set(state);
    }

    public PlayerMoveState MoveState_Get()
    {
        return moveState;
    }

    /// <summary>
    /// Sets the run and walk animations and the footstep loop; setting the current state again does
    /// nothing.
    /// </summary>
    public void MoveState_Set(PlayerMoveState state)
    {
        if (moveState == state)
            return;

        moveState = state;

        anim.SetBool("run", state == PlayerMoveState.Run);
        anim.SetBool("walk", state == PlayerMoveState.Walk);

        soundController.StopEventInstance(soundInstance_Foot);
        if (state == PlayerMoveState.Run)
            soundInstance_Foot = soundController.Play_Player_Run(soundParent.gameObject);
        // Walking in disguise is silent (PlayerAnimation.Disguise_Set swaps the loop).
        else if (state == PlayerMoveState.Walk && !pAnim.disguised)
            soundInstance_Foot = soundController.Play_Player_Walk(soundParent.gameObject);
    }

    private bool IsActionPressed(UnityEngine.InputSystem.InputAction action)
    {
        return action != null && action.IsPressed();
    }

    private bool IsShieldPressed()
    {
        return userInput != null && IsActionPressed(userInput._shield);
    }

    /// <summary>
    /// The shield stays up while its button is held.
    /// </summary>
    private void CheckShieldHold()
    {
        if (!shieldScript.shieldOpen)
            return;

        if (!IsShieldPressed())
            shieldScript.CloseShield();
    }

    /// <summary>
    /// An action asked for while busy runs as soon as the player is free again.
    /// </summary>
    private void CheckActionInMemory()
    {
        if (actionInMemory == ActionInMemoryType.Empty || IsBusy())
            return;

        ActionInMemoryType action = actionInMemory;
        actionInMemory = ActionInMemoryType.Empty;
        Fire_Start(true, action, throwableInMemory);
    }

    /// <summary>
    /// Busy: in a swing that cannot be cancelled, shooting, dodging, climbing or being hit.
    /// </summary>
    private bool IsBusy()
    {
        return (meleeAttack && !allowCancel) || fireAttack || dodgeMove || climbing || beingHit;
    }

    /// <summary>
    /// Whether an input may start a new action now.
    /// </summary>
    private bool CanAct()
    {
        return !past && controlEnabled && health > 0f && !inPortalTrampoline && !inCinematicMovement;
    }
    #endregion

    #region Input Actions
    public void InputAction_Jump()
    {
        if (!CanAct() || !canJumpAndSlide)
            return;

        if (climbing)
        {
            // Jumping off a ledge.
            pAnim.EndClimb();
            JumpStart(cController.m_JumpForce, "jump");
            return;
        }

        if (!allowCancel || dodgeMove || shieldScript.shieldOpen)
            return;

        if (cController.m_Grounded)
        {
            JumpStart(cController.m_JumpForce, "jump");
        }
        else if (!jump2Used)
        {
            jump2Used = true;
            JumpStart(cController.m_Jump2Force, "jump2");
        }
    }

    /// <summary>
    /// The press gives the first push; CharacterController2D.Move keeps pushing, with a fading force,
    /// while the button is held.
    /// </summary>
    private void JumpStart(float force, string animTrigger)
    {
        pAnim.AttackDisable();
        crouch = false;
        jumping = true;

        if (cController.m_Grounded)
            cController.SetGrounded(false);

        cController.m_JumpForceCur = force;
        rBody.velocity = new Vector2(rBody.velocity.x, 0f);
        rBody.AddForce(new Vector2(0f, force));

        anim.SetTrigger(animTrigger);
        MoveState_Set(PlayerMoveState.Jump);
    }

    public void InputAction_Roll()
    {
        if (!CanAct() || !canJumpAndSlide)
            return;

        // A dodge into a portal trampoline in reach launches it.
        if (portalTrampolineInRange != null)
        {
            portalTrampolineInRange.Portal_GoIn();
            return;
        }

        if (dodgeMove || climbing || beingHit || !allowCancel)
            return;

        if (!cController.m_Grounded)
        {
            if (dodgeAirUsed)
                return;
            dodgeAirUsed = true;
        }

        DodgeStart();
    }

    public void InputAction_Melee()
    {
        if (!CanAct())
            return;

        // Shield held: the wrestler power.
        if (IsShieldPressed() && shieldAttackController.HasPower(SaveData_Equipment_Key.AnomalyPower_Wrestler) && shieldAttackController.AnomalyPower_Melee())
            return;

        // Right after the shield went up: the shield bash.
        if (shieldScript.Get_AttackWindowActive() && SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.ShieldAttack))
        {
            Melee(MeleeAttackType.Shield);
            return;
        }

        Melee(MeleeAttackType.Melee);
    }

    public void InputAction_Hammer()
    {
        if (!CanAct())
            return;

        // Shield held: the gravity power.
        if (IsShieldPressed() && shieldAttackController.HasPower(SaveData_Equipment_Key.AnomalyPower_Gravity) && shieldAttackController.AnomalyPower_Gravity())
            return;

        Melee(MeleeAttackType.Hammer);
    }

    public void InputAction_Fire()
    {
        if (!CanAct())
            return;

        // Shield held: the coin power.
        if (IsShieldPressed() && shieldAttackController.HasPower(SaveData_Equipment_Key.AnomalyPower_Coin) && shieldAttackController.AnomalyPower_Coin())
            return;

        Fire_Start(false);
    }

    public void InputAction_Fire_Secondary()
    {
        if (!CanAct() || !canFire || IsBusy())
            return;

        boomerangController.Throw();
    }

    public void InputAction_Shield()
    {
        if (!CanAct() || !hasShield)
            return;
        if (!shieldScript.canShieldAgain || shieldScript.shieldOpen || dodgeMove || climbing || beingHit)
            return;

        pAnim.AttackDisable();

        // Shield.Parry puts the body back to this height.
        lastPosY = transform.position.y;

        anim.SetBool("shield", true);
        // Opened at once; the clip's OpenShield event only re-arms the parry window.
        shieldScript.OpenShield();
        shieldScript.Coroutine_ShieldAttackTimeWindow_Start();
        MoveState_Set(PlayerMoveState.NoMovement);
    }

    public void InputAction_Interact()
    {
        if (!CanAct() || activePickup == null)
            return;
        if (!allowCancel)
            return;

        if (activePickup.charAnimation)
        {
            if (activePickup.charInteractAnimType == CharInteractAnimType.Kick)
                anim.SetTrigger("interact_kick");
            else if (activePickup.charInteractAnimType == CharInteractAnimType.Crouch)
                anim.SetTrigger("interact_crouch");
        }

        activePickup.Take();
    }

    public void InputAction_Disguise()
    {
        if (!CanAct() || !allowCancel)
            return;

        pAnim.Disguise_Toggle();
    }
    #endregion

    #region Control
    public void ControlEnabled(bool state)
    {
        ControlEnabled_InGame(state);

        if (state)
        {
            if (!meleeAttack && !dodgeMove)
                allowCancel = true;
            return;
        }

        // Taking control away ends what the player was doing.
        pAnim.AttackDisable();
        if (dodgeMove)
            DodgeCancel(true);
        shieldScript.CloseShield();
        jumping = false;

        if (cController.m_Grounded)
        {
            rBody.velocity = new Vector2(0f, rBody.velocity.y);
            MoveState_Set(PlayerMoveState.NoMovement);
        }
    }

    /// <summary>
    /// Only switches the input off or on; the current action goes on.
    /// </summary>
    public void ControlEnabled_InGame(bool state)
    {
        controlEnabled = state;

        if (!state)
        {
            horizontalMove = 0f;
            runSpeedCur = 0f;
            jumping = false;
        }
    }

    public void CanMoveChange(bool state)
    {
        canMove = state;
    }

    public void CanFireChange(bool state)
    {
        canFire = state;
    }

    public void CanMeleeChange(bool state)
    {
        canMeleeAttack = state;
    }

    public void CanJumpAndSlideChange(bool state)
    {
        canJumpAndSlide = state;
    }

    /// <summary>
    /// Disguise walks: no running until it drops.
    /// </summary>
    public void OnlyWalk(bool state)
    {
        onlyWalk = state;
        moveSpeed = state ? walkSpeed : runSpeed;
    }

    /// <summary>
    /// Enemies see only colliders tagged PlayerTrigger, so the tag is taken off while invisible.
    /// </summary>
    public void PlayerInvisible(bool state)
    {
        pTrigger.gameObject.tag = state ? "Untagged" : "PlayerTrigger";
    }

    public void SetColl_State(bool state)
    {
        coll.enabled = state;
        collDown.enabled = state;
        // The upper collider stays off while rolling.
        collUp.enabled = state && !dodgeMove;
    }
    #endregion

    #region Cinematic and Portal
    /// <summary>
    /// A trigger ahead of a cutscene: input stops at once, the current move finishes.
    /// </summary>
    public void BeforeEnterCinematic()
    {
        ControlEnabled_InGame(false);
    }

    public void EnterCinematic()
    {
        ControlEnabled(false);
        anim.SetBool("cinematic", true);
    }

    public void EndCinematic()
    {
        anim.SetBool("cinematic", false);
        ControlEnabled_InGame(true);
    }

    /// <summary>
    /// While on, CinematicFunctions steers the body and sets the move states itself.
    /// </summary>
    public void CinematicMovementState(bool state)
    {
        inCinematicMovement = state;

        if (state)
        {
            ControlEnabled_InGame(false);
        }
        else
        {
            anim.SetBool("run", false);
            anim.SetBool("walk", false);
        }
    }

    /// <summary>
    /// The level-end portal pulls the player in (PlayerAnimation.PlayerVacuum).
    /// </summary>
    public void EnterPortal()
    {
        ControlEnabled(false);
        ParentSet_ToNull();
        SetColl_State(false);
        anim.SetTrigger("portal");
    }

    /// <summary>
    /// PortalTrampoline carries the body to its exit and gives control back with
    /// ControlEnabled_InGame(true).
    /// </summary>
    public void EnterPortalTramboline()
    {
        inPortalTrampoline = true;
        ControlEnabled_InGame(false);
        pAnim.AttackDisable();
        shieldScript.CloseShield();
        ParentSet_ToNull();

        rBody.velocity = Vector2.zero;
        rBody.isKinematic = true;
        anim.SetBool("portal_transition", true);
        MoveState_Set(PlayerMoveState.NoMovement);
    }
    #endregion

    #region Dodge
    private void DodgeStart()
    {
        pAnim.AttackDisable();
        shieldScript.CloseShield();

        dodgeMove = true;
        allowCancel = false;
        jumping = false;
        crouch = false;
        consecutiveDodgeCount++;
        if (dodgeCountActive)
            dodgeCount++;

        // A dodge against the stick turns first.
        Vector2 move = userInput != null && userInput._moveAction != null ? userInput._moveAction.ReadValue<Vector2>() : Vector2.zero;
        if (Mathf.Abs(move.x) > 0.2f)
            cController.CheckForInstantFlip(move.x);

        int dir = cController.IsFacingRight() ? 1 : -1;

        // Rolling under things: the upper body is out of the way.
        collUp.enabled = false;
        pAnim.DodgeState(true);
        anim.SetTrigger(cController.m_Grounded ? "dodge" : "dodge_air");
        MoveState_Set(PlayerMoveState.Dodge);

        // An air dodge flies straight; a ground roll keeps its fall speed.
        rBody.velocity = new Vector2(0f, cController.m_Grounded ? rBody.velocity.y : 0f);
        rBody.AddForce(new Vector2(dodgeForce * dir, 0f), ForceMode2D.Impulse);

        dodgeAttackController.DodgeAttack();
        // Breakables already overlapping the player are hit by the roll too.
        sceneController.BreakableObj_TriggerAgain();

        coroutine_Dodge = StartCoroutine(Coroutine_Dodge());
    }

    private IEnumerator Coroutine_Dodge()
    {
        yield return new WaitForSeconds(dodgeTime);
        coroutine_Dodge = null;
        DodgeEnd();
    }

    private void DodgeEnd()
    {
        dodgeMove = false;
        allowCancel = true;
        pAnim.DodgeState(false);

        // Under a low ceiling the roll ends crouched.
        if (cController.Dodge_OverlappingObstacleOnUp())
            crouch = true;
        else
            collUp.enabled = true;
    }

    /// <summary>
    /// Ends a dodge early; stopVelocity also stops the roll's slide.
    /// </summary>
    public void DodgeCancel(bool stopVelocity)
    {
        if (coroutine_Dodge != null)
        {
            StopCoroutine(coroutine_Dodge);
            coroutine_Dodge = null;
        }

        if (!dodgeMove)
            return;

        DodgeEnd();

        if (stopVelocity)
            rBody.velocity = new Vector2(0f, rBody.velocity.y);
    }
    #endregion

    #region Climb
    /// <summary>
    /// PlayerTrigger offers a ledge; the player hangs at climbPos and the climb clip's EndClimb event
    /// lets go on top.
    /// </summary>
    public void Climb(bool facingLeftSide, Vector2 climbPos, GameObject obj)
    {
        if (climbing || climbOnCooldown || cController.m_Grounded || health <= 0f)
            return;

        pAnim.AttackDisable();
        if (dodgeMove)
            DodgeCancel(false);

        climbing = true;
        climbObj = obj;
        jumping = false;
        jump2Used = false;
        dodgeAirUsed = false;
        meleeAirUsed = false;

        // The body passes through the ledge while the clip lifts it.
        coll.isTrigger = true;
        collDown.isTrigger = true;
        groundCheckObj.SetActive(false);
        pAnim.SetGravityAndVelocity_ToZero();

        transform.position = new Vector3(climbPos.x, climbPos.y, transform.position.z);

        // A LeftSide ledge is climbed from the left, facing right.
        cController.CheckForInstantFlip(facingLeftSide ? 1f : -1f);

        anim.SetTrigger("climb");
        MoveState_Set(PlayerMoveState.NoMovement);
    }
    #endregion

    #region Moving Platforms
    /// <summary>
    /// Rides a platform or glue surface by becoming its child.
    /// </summary>
    public void ParentSet(Transform parent)
    {
        Coroutine_ParentExit_Stop();

        if (playerParent == parent)
            return;

        playerParent = parent;
        transform.SetParent(parent);

        parentMovingObj = parent.GetComponent<MovingObject>();
        if (parentMovingObj != null)
            parentMovingObj.PlayerInitialStep();
    }

    /// <summary>
    /// Leaves the ridden surface after the platform exit time. With exitForce the platform's speed
    /// is carried on and fades out.
    /// </summary>
    public void ParentExit(bool exitForce)
    {
        Coroutine_ParentExit_Stop();

        if (gameObject.activeInHierarchy)
            coroutine_ParentExit = StartCoroutine(Coroutine_ParentExit(exitForce));
        else
            ParentSet_ToNull();
    }

    private IEnumerator Coroutine_ParentExit(bool exitForce)
    {
        MovingObject movingObj = parentMovingObj;
        if (movingObj != null && movingPlatformExitTime > 0f)
            yield return new WaitForSeconds(movingPlatformExitTime);

        Vector2 platformVelocity = Vector2.zero;
        if (exitForce && movingObj != null)
            platformVelocity = movingObj.GetMovementDirection() / Time.fixedDeltaTime;

        ParentSet_ToNull();
        coroutine_ParentExit = null;

        if (platformVelocity != Vector2.zero)
            parentExitMovementVelocityCoroutine = StartCoroutine(Coroutine_ParentExitMovementVelocity(platformVelocity));
    }

    /// <summary>
    /// Moves on with the platform's speed, losing movingPlatformMovementVelocityDecreaseOverTime of
    /// it each physics step, until it is under 0.1.
    /// </summary>
    private IEnumerator Coroutine_ParentExitMovementVelocity(Vector2 velocity)
    {
        while (velocity.magnitude > 0.1f)
        {
            transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
            velocity *= 1f - movingPlatformMovementVelocityDecreaseOverTime;
            yield return new WaitForFixedUpdate();
        }
        parentExitMovementVelocityCoroutine = null;
    }

    private void Coroutine_ParentExit_Stop()
    {
        if (coroutine_ParentExit != null)
        {
            StopCoroutine(coroutine_ParentExit);
            coroutine_ParentExit = null;
        }
        if (parentExitMovementVelocityCoroutine != null)
        {
            StopCoroutine(parentExitMovementVelocityCoroutine);
            parentExitMovementVelocityCoroutine = null;
        }
    }

    public void ParentSet_ToNull()
    {
        Coroutine_ParentExit_Stop();

        playerParent = null;
        parentMovingObj = null;
        camExtraSpeed = 0f;

        if (transform.parent != null)
            transform.SetParent(null);
    }
    #endregion

    #region Melee
    /// <summary>
    /// Starts a swing. Its name (meleeAttackType) is the animator trigger; the clip's MeleeActive and
    /// MeleeEnd events run the hitbox and the combo.
    /// </summary>
    public void Melee(MeleeAttackType type)
    {
        if (past || !controlEnabled || !canMeleeAttack || climbing || health <= 0f || inPortalTrampoline)
            return;
        if (meleeAttack)
            return;

        // The dodge combo lets a swing cut the dodge short.
        bool fromDodge = dodgeMove && hasDodgeCombo;
        if (!allowCancel && !fromDodge)
            return;

        string attack = MeleeAttackName(type, fromDodge);
        if (attack == "")
            return;

        if (dodgeMove)
            DodgeCancel(false);
        shieldScript.CloseShield();
        if (fireAttack)
        {
            Coroutine_Fire_Stop();
            pAnim.FireEnd();
        }

        meleeAttack = true;
        canMelee = false;
        jumping = false;
        meleeAttackType = attack;
        meleeCount++;

        if (attack == "hammer_smash")
        {
            // Up in the air first; the landing (GroundCheck) brings the smash.
            hammerSmash = true;
            hammerSmashOnFly = true;
            pAnim.SetGravityAndVelocity_ToZero();
            pAreaAttack.ElectrifiedObj_Set(true);
        }

        anim.SetTrigger(attack);
    }

    /// <summary>
    /// The ground chain is melee, melee2, melee3 (the _dodge forms out of a dodge); the hammer
    /// finishes it with melee_stick, hammer2 or hammer3 when the matching hammer combo is owned.
    /// </summary>
    private string MeleeAttackName(MeleeAttackType type, bool fromDodge)
    {
        bool grounded = cController.m_Grounded;
        string last = meleeLastAttackType;

        switch (type)
        {
            case MeleeAttackType.Melee:
                if (!grounded)
                    return "melee_jump";
                switch (meleeComboCount % 3)
                {
                    case 1: return fromDodge ? "melee2_dodge" : "melee2";
                    case 2: return fromDodge ? "melee3_dodge" : "melee3";
                    default: return fromDodge ? "melee_dodge_followup" : "melee";
                }

            case MeleeAttackType.Hammer:
                if (!hasHammer)
                    return "";
                if (!grounded)
                    return "hammer_smash";
                if (meleeComboCount > 0)
                {
                    if (hasHammerCombo3 && (last == "melee3" || last == "melee3_dodge"))
                        return "hammer3";
                    if (hasHammerCombo2 && (last == "melee2" || last == "melee2_dodge"))
                        return "hammer2";
                    if (hasHammerCombo && (last == "melee" || last == "melee_dodge_followup"))
                        return "melee_stick";
                }
                return "hammer";

            case MeleeAttackType.Shield:
                return grounded ? "melee_shield" : "";

            case MeleeAttackType.AnomalyPower_Wrestler:
                return "anomaly_wrestler";

            case MeleeAttackType.AnomalyPower_Gravity:
                return "anomaly_gravity";
        }

        // The coin power is a shot (Fire_Start), not a swing.
        return "";
    }

    /// <summary>
    /// The fighting stance between combo hits; the combo's end clears it.
    /// </summary>
    public void MeleeIdleState_Set(bool state)
    {
        anim.SetBool("melee_idle", state);
    }

    /// <summary>
    /// GroundCheck: the hammer smash meets the ground and its hitbox comes out.
    /// </summary>
    public void HammerSmashHitGround()
    {
        hammerSmash = false;
        hammerSmashOnFly = false;
        pAreaAttack.ElectrifiedObj_Set(false);
        pAnim.RestoreGravity();

        meleeLastAttackType = "hammer_smash";
        meleeScript.UpdateBoxColliderSize();
        meleeScript.gameObject.SetActive(true);

        pAnim.LandEffect();
        sceneController.soundScript.Play_Hammer_HitIron_Strong(transform.position);
        // The landing clip's MeleeEnd event puts the hitbox away.
        anim.SetTrigger("hammer_smash_land");
    }
    #endregion

    #region Ranged
    /// <summary>
    /// A shot of the main weapon, or with actionType a special one: the coin power or a thrown
    /// object. ignoreCanFire lets powers and remembered actions through a CanFireChange(false).
    /// Asked for while busy, a special one is remembered (actionInMemory) and runs when free.
    /// </summary>
    public void Fire_Start(bool ignoreCanFire, ActionInMemoryType actionType = ActionInMemoryType.Empty, ThrowablePickupType throwableType = ThrowablePickupType.Empty)
    {
        if (past || !controlEnabled || health <= 0f || inPortalTrampoline)
            return;
        if (!ignoreCanFire && !canFire)
            return;

        if (IsBusy())
        {
            if (actionType != ActionInMemoryType.Empty)
            {
                actionInMemory = actionType;
                throwableInMemory = throwableType;
            }
            return;
        }

        int dir = cController.IsFacingRight() ? 1 : -1;
        Vector3 handPos = new Vector3(transform.position.x + throwPosDiff.x * dir, transform.position.y + throwPosDiff.y, transform.position.z);
        float fireTime = throwTime;

        if (actionType == ActionInMemoryType.AnomalyPower_Coin)
        {
            FireProjectile(BulletTypes.AnomalyCoin, handPos, new Vector2(dir, 0f));
            sceneController.soundScript.Play_AP_CoinFire(transform.position);
            shieldAttackController.Bar_Reset(SaveData_Equipment_Key.AnomalyPower_Coin);
            anim.SetTrigger("anomaly_coin");
        }
        else if (actionType == ActionInMemoryType.RangedAttack_ThrowableObj)
        {
            FireProjectile(BulletTypes.ThrowableObj, handPos, new Vector2(dir, 0f));
            sceneController.soundScript.Play_Throw_ThrowableObj(transform.position);
            anim.SetTrigger("throw");
        }
        else
        {
            fireTime = FireMainWeapon(dir, handPos);
            if (fireTime < 0f)
                return;
        }

        pAnim.AttackDisable_ExcludeFire();
        shieldScript.CloseShield();
        fireAttack = true;
        allowCancel = false;
        Coroutine_Fire_SetBool(true, fireTime);
    }

    /// <summary>
    /// Shoots the main weapon; returns how long the shot lasts, or -1 when nothing was fired.
    /// </summary>
    private float FireMainWeapon(int dir, Vector3 handPos)
    {
        if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.RangedWeapon))
            return -1f;

        PickupTypes type = rangedWeapon_Main.weaponType;
        if (type == PickupTypes.Empty)
            return -1f;

        if (rangedWeapon_Main.ammo <= 0)
        {
            sceneController.soundScript.Play_BulletEmpty(transform.position);
            return -1f;
        }

        rangedWeapon_Main.ammo--;
        fireCount++;

        // A shot out of a melee chain is the ranged finisher.
        fireAttack_OnCombo = hasRangedCombo && meleeComboCount > 0;
        float fireTime = throwTime;

        Gun gun;
        if (dicGuns.TryGetValue(type, out gun))
        {
            Vector3 muzzlePos = gun.GetMuzzleObj(fireAttack_OnCombo).transform.position;
            gun.GetAnimLight(fireAttack_OnCombo).SetTrigger("fire");

            BulletTypes bulletType = type == PickupTypes.Shotgun ? BulletTypes.Shotgun : (type == PickupTypes.Revolver ? BulletTypes.Revolver : BulletTypes.Pistol);
            int count = type == PickupTypes.Shotgun ? shotgunPelletCount : 1;
            for (int i = 0; i < count; i++)
            {
                // Pellets fan out evenly around the aim, e.g. 3 pellets at -0.15, 0 and 0.15.
                float dirY = (i - (count - 1) * 0.5f) * shotgunSpread;
                FireProjectile(bulletType, muzzlePos, new Vector2(dir, dirY));
            }

            gun.Fire(new Vector2(-dir, 0f));
            fireTime = gun.rateOfFire;

            if (type == PickupTypes.Shotgun)
                sceneController.soundScript.PlayShotgunFire(transform.position);
            else if (type == PickupTypes.Revolver)
                sceneController.soundScript.PlayRevolverFire(transform.position);
            else
                sceneController.soundScript.PlayPistolFire(transform.position);

            anim.SetTrigger("fire");
        }
        else
        {
            // Boomerang and sticky bomb pickups are thrown by hand.
            FireProjectile(type == PickupTypes.StickyBomb ? BulletTypes.StickyBomb : BulletTypes.Boomerang_Lesser, handPos, new Vector2(dir, 0f));
            sceneController.soundScript.Play_ThrowBoomerang(transform.position);
            anim.SetTrigger("throw");
        }

        if (fireAttack_OnCombo)
        {
            sceneController.comboController.ComboIncrease(ComboType.RangedFinisher);
            sceneController.soundScript.Play_RangedCombo_After(transform.position);
            pAnim.MeleeCombo_Reset();
        }

        // A gun stays in hand empty (it clicks); a thrown weapon is used up.
        if (rangedWeapon_Main.ammo <= 0 && !dicGuns.ContainsKey(type))
            rangedWeapon_Main.weaponType = PickupTypes.Empty;

        RangedWeapon_UpdateGuns();
        pCanvas.SetAmmoText(rangedWeapon_Main.ammo.ToString());
        uiController.UpdateAmmoUI();
        return fireTime;
    }

    /// <summary>
    /// Takes a player bullet from the pool and sends it along dir.
    /// </summary>
    private void FireProjectile(BulletTypes type, Vector3 pos, Vector2 dir)
    {
        GameObject obj = sceneController.objectPool.GetObj_Bullet(type, pos.x, pos.y);
        if (obj == null)
            return;

        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.direction = dir;
        bullet.originObjPos = transform.position;
        bullet.ChangeToPlayerBullet_Start();

        // Enemies dodging ignore the player's flying bullets; a bullet leaves the list when it goes
        // back to the pool.
        activeBulletList.Add(obj.GetComponent<BoxCollider2D>());
    }

    /// <summary>
    /// true: holds the fire state for one shot; false: ends it.
    /// </summary>
    public void Coroutine_Fire_SetBool(bool state)
    {
        Coroutine_Fire_SetBool(state, throwTime);
    }

    private void Coroutine_Fire_SetBool(bool state, float time)
    {
        Coroutine_Fire_Stop();

        if (state)
            coroutine_Fire = StartCoroutine(Coroutine_Fire(time));
    }

    private IEnumerator Coroutine_Fire(float time)
    {
        fireCoroutineActive = true;
        anim.SetBool("fire", true);

        yield return new WaitForSeconds(time);

        coroutine_Fire = null;
        fireCoroutineActive = false;
        anim.SetBool("fire", false);
        pAnim.FireEnd();
    }

    public void Coroutine_Fire_Stop()
    {
        if (coroutine_Fire != null)
        {
            StopCoroutine(coroutine_Fire);
            coroutine_Fire = null;
        }

        fireCoroutineActive = false;
        anim.SetBool("fire", false);
    }

    /// <summary>
    /// Only the gun in hand is shown.
    /// </summary>
    private void RangedWeapon_UpdateGuns()
    {
        foreach (KeyValuePair<PickupTypes, Gun> gun in dicGuns)
        {
            gun.Value.gameObject.SetActive(gun.Key == rangedWeapon_Main.weaponType);
        }
    }

    /// <summary>
    /// The same gun tops up to its clip size; another weapon replaces the one in hand.
    /// </summary>
    private void RangedWeapon_Set(PickupTypes type, int ammo)
    {
        if (rangedWeapon_Main.weaponType == type)
        {
            rangedWeapon_Main.ammo += ammo;
        }
        else
        {
            rangedWeapon_Main.weaponType = type;
            rangedWeapon_Main.ammo = ammo;

            // A weapon restored at the level's start comes without the new-weapon sound.
            if (!sceneController.IsAtSceneStart())
            {
                if (type == PickupTypes.Pistol)
                    sceneController.soundScript.Play_NewWeapon_Pistol();
                else if (type == PickupTypes.Shotgun)
                    sceneController.soundScript.Play_NewWeapon_Shotgun();
                else if (type == PickupTypes.Revolver)
                    sceneController.soundScript.Play_NewWeapon_Revolver();
            }
        }

        Gun gun;
        if (dicGuns.TryGetValue(type, out gun))
            rangedWeapon_Main.ammo = Mathf.Min(rangedWeapon_Main.ammo, gun.GetClipSize());

        RangedWeapon_UpdateGuns();
        pCanvas.SetAmmoText(rangedWeapon_Main.ammo.ToString());
        uiController.UpdateAmmoUI();
    }

    public void TakePickup(PickupTypes type, int amount)
    {
        if (type == PickupTypes.Health)
            TakeHealth(amount, true);
        else
            RangedWeapon_Set(type, amount);
    }

    /// <summary>
    /// Pickups report the player in reach every physics step; the nearest one takes the prompt.
    /// </summary>
    public void PickupRangeAddRemove(bool add, Pickup pickup)
    {
        if (add)
        {
            if (!listPickupsInRange.Contains(pickup))
                listPickupsInRange.Add(pickup);
        }
        else
        {
            listPickupsInRange.Remove(pickup);
            pickup.SetActive(false);
        }

        listPickupsInRange.RemoveAll(x => x == null || !x.isActiveAndEnabled || x.taken);

        Pickup nearest = null;
        float nearestDist = float.MaxValue;
        foreach (Pickup p in listPickupsInRange)
        {
            float dist = Vector2.Distance(transform.position, p.transform.position);
            if (dist < nearestDist)
            {
                nearestDist = dist;
                nearest = p;
            }
        }

        foreach (Pickup p in listPickupsInRange)
        {
            p.SetActive(p == nearest);
        }
    }
    #endregion

    #region Damage and Health
    /// <summary>
    /// Enemy damage scaled by difficulty; 10000 or more kills outright.
    /// </summary>
    public void Damage(float damage, DamageType type)
    {
        if (past || health <= 0f)
            return;

        if (damage < 10000f)
            damage = DifficultyValues.Calculate_EnemyDamage(damage);

        health = Mathf.Max(health - damage, 0f);

        uiController.FlashEffect(EffectTypes.TakeDamage);
        if (type == DamageType.Electric)
            sceneController.soundScript.PlayPlayerDamaged_Electric(transform.position);
        else
            sceneController.soundScript.PlayPlayerDamaged(transform.position);
        Singleton<RumbleController>.Instance.Rumble_Pulse(0.75f, 1f, 0.2f);

        // Taking damage charges the anomaly powers.
        shieldAttackController.BarFill_TakeDamage();
        CheckHealthWarning();

        if (health <= 0f)
            Destroy();
    }

    /// <summary>
    /// Knockback from a melee or beam hit, away from the attacker. A blockable hit also turns the
    /// player to face it, so the next one can be blocked.
    /// </summary>
    public void HitMelee(GameObject attacker, float damage, bool blockable, bool knockback)
    {
        if (past || inPortalTrampoline)
            return;

        int dir = attacker.transform.position.x > transform.position.x ? -1 : 1;

        HitStart();

        if (blockable && health > 0f)
            cController.CheckForInstantFlip(-dir);

        if (knockback)
        {
            rBody.velocity = Vector2.zero;
            rBody.AddForce(new Vector2(hitForce.x * dir, hitForce.y), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// An electric hit: the spark effect rides on the player and the push is knockback strong.
    /// </summary>
    public void HitElectric(GameObject source, float knockback)
    {
        if (past)
            return;

        GameObject effect = sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, effectOnChar.transform.position.x, effectOnChar.transform.position.y, -5.9f);
        effectOnChar.Add_DetachOnDisable(effect);

        HitStart();

        if (knockback > 0f)
        {
            int dir = source.transform.position.x > transform.position.x ? -1 : 1;
            rBody.velocity = Vector2.zero;
            rBody.AddForce(new Vector2(knockback * dir, knockback * 0.5f), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// An explosion at pos: its damage, and blastKick pushing away from it.
    /// </summary>
    public void BlastDamage(float damage, Vector3 pos, Vector2 blastKick)
    {
        Damage(damage, DamageType.Default);
        HitStart();

        int dir = pos.x > transform.position.x ? -1 : 1;
        rBody.velocity = Vector2.zero;
        rBody.AddForce(new Vector2(blastKick.x * dir, blastKick.y), ForceMode2D.Impulse);
    }

    /// <summary>
    /// Thrown by an electrified box: the body flies with force and the player dies.
    /// </summary>
    public void FlyToDeath(Vector2 force, GameObject source)
    {
        if (past || flyingToDeath)
            return;

        flyingToDeath = true;
        collUp.enabled = false;
        Damage(10000f, DamageType.Electric);

        rBody.velocity = Vector2.zero;
        rBody.AddForce(force, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Every hit cancels what the player was doing; landing (GroundCheck) or the recover time ends
    /// it.
    /// </summary>
    private void HitStart()
    {
        pAnim.AttackDisable();
        if (dodgeMove)
            DodgeCancel(false);
        jumping = false;

        beingHit = true;
        allowCancel = false;
        anim.SetTrigger("hit");
        pAnim.HitEffect();

        if (coroutine_RecoverFromHit != null)
            StopCoroutine(coroutine_RecoverFromHit);
        if (health > 0f)
            coroutine_RecoverFromHit = StartCoroutine(Coroutine_RecoverFromHit());
    }

    private IEnumerator Coroutine_RecoverFromHit()
    {
        yield return new WaitForSeconds(hitRecoverTime);
        coroutine_RecoverFromHit = null;
        RecoverFromHit();
    }

    public void RecoverFromHit()
    {
        if (coroutine_RecoverFromHit != null)
        {
            StopCoroutine(coroutine_RecoverFromHit);
            coroutine_RecoverFromHit = null;
        }

        beingHit = false;
        if (health > 0f && !meleeAttack && !dodgeMove)
            allowCancel = true;
    }

    /// <summary>
    /// Heals up to the maximum; effect adds the flash and the sound.
    /// </summary>
    public void TakeHealth(float amount, bool effect)
    {
        if (health <= 0f)
            return;

        health = Mathf.Min(health + amount, healthMax);

        if (effect)
        {
            uiController.FlashEffect(EffectTypes.TakeHealth);
            sceneController.soundScript.Play_HealthGain();
        }

        CheckHealthWarning();
    }

    private void CheckHealthWarning()
    {
        if (healthWarningEffect != null)
            healthWarningEffect.CheckEffect(health);
    }

    /// <summary>
    /// Death: the player drops its keycards and the level restarts from the last checkpoint.
    /// </summary>
    public void Destroy()
    {
        if (coroutine_Death != null)
            return;

        health = 0f;
        ControlEnabled(false);
        beingHit = false;
        anim.SetBool("dead", true);
        MoveState_Set(PlayerMoveState.NoMovement);

        keycardPocket.DropKeycards();
        CheckHealthWarning();

        coroutine_Death = StartCoroutine(Coroutine_Death());
    }

    private IEnumerator Coroutine_Death()
    {
        uiController.txtRestart.gameObject.SetActive(true);

        // Real time, so a kill slow-motion does not stretch the wait.
        yield return new WaitForSecondsRealtime(deathRestartTime);

        sceneController.Scene_RestartCheckpoint();
    }

    /// <summary>
    /// Maximum health: the base, the Health upgrade and each full set of health pieces (the first set
    /// has 3 pieces, later ones 4). Returns the change.
    /// </summary>
    private float HealthMax_Update()
    {
        SaveData_Upgrade upgrades = SaveSystem.Load_Upgrade();
        int pieces = upgrades.healthPieceCount;
        int sets = pieces < 3 ? 0 : 1 + (pieces - 3) / 4;

        float old = healthMax;
        healthMax = healthBase + sets * healthPieceSetValue;
        if (upgrades.HasUpgrade(UpgradeItemType.Health))
            healthMax += healthUpgradeValue;

        if (health > healthMax)
            health = healthMax;

        return healthMax - old;
    }

    /// <summary>
    /// A health upgrade shown in the item popup: the new health comes with the heal effect.
    /// </summary>
    public void UpgradeHealth_Update()
    {
        float gain = HealthMax_Update();
        if (gain > 0f)
            TakeHealth(gain, true);
    }

    /// <summary>
    /// A health upgrade bought in the menu: applied quietly.
    /// </summary>
    public void UpgradeHealth_Update_Instant()
    {
        float gain = HealthMax_Update();
        if (gain > 0f && health > 0f)
            health = Mathf.Min(health + gain, healthMax);

        CheckHealthWarning();
    }

    /// <summary>
    /// Melee damage and stun grow with each damage tier, swing speed with each speed tier.
    /// </summary>
    public void UpgradeMelee_Update()
    {
        SaveData_Upgrade upgrades = SaveSystem.Load_Upgrade();

        int damageTiers = (upgrades.HasUpgrade(UpgradeItemType.Melee_Damage) ? 1 : 0) + (upgrades.HasUpgrade(UpgradeItemType.Melee_Damage_2) ? 1 : 0);
        int speedTiers = (upgrades.HasUpgrade(UpgradeItemType.Melee_Speed) ? 1 : 0) + (upgrades.HasUpgrade(UpgradeItemType.Melee_Speed_2) ? 1 : 0);

        meleeScript.damageMultiplier = 1f + damageTiers * meleeDamagePerUpgrade;
        stunMultiplier = 1f + damageTiers * stunPerUpgrade;
        anim.SetFloat("melee_speed", 1f + speedTiers * meleeSpeedPerUpgrade);
    }

    public float GetUpgrade_StunMultiplier()
    {
        return stunMultiplier;
    }
    #endregion

    #region Slow Time
    public void KillSlowTime()
    {
        KillSlowTime_Start(killSlowTime_Value, killSlowTime_Length);
    }

    public void KillSlowTime_Boss(Enemy boss)
    {
        KillSlowTime_Start(killSlowTimeBoss_Value, killSlowTimeBoss_Length);
        sceneController.camShakeScript.ShakeIt(killSlowTimeBoss_Length * 0.25f, 0.2f, Vector2.zero);
    }

    /// <summary>
    /// Time ramps from value back to normal over length real seconds.
    /// </summary>
    private void KillSlowTime_Start(float value, float length)
    {
        killSlowTimeEnd = Time.unscaledTime + length;
        sceneController.ScaleTime(value, 1f, length);
    }

    /// <summary>
    /// The short slow-down of a landed hit. The hit that kills has already started the longer kill
    /// slow-down (Enemy's death calls KillSlowTime first), which this leaves running.
    /// </summary>
    public void SlowTimeIncreaseOnKill()
    {
        if (Time.unscaledTime < killSlowTimeEnd)
            return;

        sceneController.ScaleTime(hitSlowTime_Value, 1f, hitSlowTime_Length);
    }
    #endregion

    #region Equipment
    public void GivePlayerShield()
    {
        hasShield = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Shield, true);
        uiController.weaponInfoHolder.weaponInfo_Shield.SetWeaponInfoVisibility(true);
    }

    public void GivePlayerHammer()
    {
        hasHammer = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Hammer, true);
        uiController.weaponInfoHolder.weaponInfo_Hammer.SetWeaponInfoVisibility(true);
    }

    public void GivePlayerHammer_Combo()
    {
        hasHammerCombo = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Hammer_Combo, true);
    }

    public void GivePlayerHammer_Combo2()
    {
        hasHammerCombo2 = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Hammer_Combo2, true);
    }

    public void GivePlayerHammer_Combo3()
    {
        hasHammerCombo3 = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Hammer_Combo3, true);
    }

    public void GivePlayer_RangedCombo()
    {
        hasRangedCombo = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Ranged_Combo, true);
    }

    public void GivePlayer_DodgeCombo()
    {
        hasDodgeCombo = true;
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Dodge_Combo, true);
    }

    public void GivePlayer_DodgeCombo_Tip()
    {
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Dodge_Combo_Tip1, true);
    }
    #endregion
}
