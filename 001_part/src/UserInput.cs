using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Handles user input actions and delegates to the player character.
/// Inherits from a Singleton to ensure only one instance exists.
/// </summary>
public class UserInput : Singleton<UserInput>
{
    #region Input Variables
    private PlayerInput _playerInput;
    public InputAction _moveAction;
    public InputAction _jumpAction;
    public InputAction _rollAction;
    public InputAction _meleeAction;
    public InputAction _hammerAction;
    public InputAction _fireAction;
    public InputAction _fire_secondaryAction;
    public InputAction _shield;
    public InputAction _interact;
    public InputAction _disguise;
    #endregion

    private Player player;

    #region Object Handling and Initialization

    /// <summary>
    /// Called on object creation. Ensures only one instance exists,
    /// keeps it across scene loads and initializes references.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Persisting across scenes keeps subscriptions and loaded overrides; a scene-level Player
        // must register through Player_Set.
        DontDestroyOnLoad(gameObject);
        SetInitials();
    }

    /// <summary>
    /// Initializes references to components and actions.
    /// </summary>
    private void SetInitials()
    {
        // Guards against double setup, which would subscribe every callback twice and fire each
        // action twice.
        if (_playerInput != null)
            return;

        // Retrieve the PlayerInput component on the same GameObject
        _playerInput = GetComponent<PlayerInput>();
        // Saved overrides load before actions are read and activated, so the first input already
        // uses the player's bindings.
        SetupInputActions();
        // Input is activated at setup, so callbacks can fire before any Player is set; the null
        // checks below drop them.
        _playerInput.ActivateInput();
    }

    /// <summary>
    /// Returns the PlayerInput instance, ensuring it's initialized.
    /// </summary>
    public PlayerInput GetPlayerInput()
    {
        SetInitials();
        return _playerInput;
    }

    /// <summary>
    /// Sets up the input actions and subscribes to their events.
    /// </summary>
    private void SetupInputActions()
    {
        // This goes through the singleton's GetPlayerInput, which re-enters SetInitials;
        // _playerInput is already assigned so it returns at once.
        SetActionsFromSave();

        // Retrieve each action by name
        _moveAction = _playerInput.actions["move"];
        _jumpAction = _playerInput.actions["jump"];
        _rollAction = _playerInput.actions["roll"];
        _meleeAction = _playerInput.actions["melee"];
        _hammerAction = _playerInput.actions["hammer"];
        _fireAction = _playerInput.actions["fire"];
        _fire_secondaryAction = _playerInput.actions["fire_secondary"];
        _shield = _playerInput.actions["shield"];
        _interact = _playerInput.actions["interact"];
        _disguise = _playerInput.actions["disguise"];

        // Subscribe to action events
        _jumpAction.performed += ctx => InputAction_Jump();
        // Move has no performed handler; it is exposed as a field for other code to read.
        _rollAction.performed += ctx => InputAction_Roll();
        _meleeAction.performed += ctx => InputAction_Melee();
        _hammerAction.performed += ctx => InputAction_Hammer();
        _fireAction.performed += ctx => InputAction_Fire();
        _fire_secondaryAction.performed += ctx => InputAction_Fire_Secondary();
        _shield.performed += ctx => InputAction_Shield();
        _interact.performed += ctx => InputAction_Interact();
        _disguise.performed += ctx => InputAction_Disguise();
    }
    #endregion

    #region Action Callbacks

    /// <summary>
    /// Handles the jump action.
    /// </summary>
    void InputAction_Jump()
    {
        if (player == null)
            return;

        player.InputAction_Jump();
    }

    /// <summary>
    /// Handles the roll action.
    /// </summary>
    void InputAction_Roll()
    {
        if (player == null)
            return;

        player.InputAction_Roll();
    }

    /// <summary>
    /// Handles the melee attack action.
    /// </summary>
    void InputAction_Melee()
    {
        if (player == null)
            return;

        player.InputAction_Melee();
    }

    /// <summary>
    /// Handles the hammer action.
    /// </summary>
    void InputAction_Hammer()
    {
        if (player == null)
            return;

        player.InputAction_Hammer();
    }

    /// <summary>
    /// Handles the primary fire action.
    /// </summary>
    void InputAction_Fire()
    {
        if (player == null)
            return;

        player.InputAction_Fire();
    }

    /// <summary>
    /// Handles the secondary fire action.
    /// </summary>
    void InputAction_Fire_Secondary()
    {
        if (player == null)
            return;

        player.InputAction_Fire_Secondary();
    }

    /// <summary>
    /// Handles the shield action.
    /// </summary>
    void InputAction_Shield()
    {
        if (player == null)
            return;

        player.InputAction_Shield();
    }

    /// <summary>
    /// Handles the interact action.
    /// </summary>
    void InputAction_Interact()
    {
        if (player == null)
            return;

        player.InputAction_Interact();
    }

    /// <summary>
    /// Handles the disguise action.
    /// </summary>
    void InputAction_Disguise()
    {
        if (player == null)
            return;

        player.InputAction_Disguise();
    } 
    #endregion

    #region Player Related
    /// <summary>
    /// Sets the player reference for input handling.
    /// </summary>
    public void Player_Set(Player player)
    {
        // Passing null detaches the player; all action callbacks then do nothing.
        this.player = player;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Enables or disables player controls.
    /// </summary>
    public void ControlsEnable(bool state)
    {
        // Ensure references are set
        SetInitials();

        // Deactivating stops all callbacks but keeps the subscriptions and overrides for when
        // input is reactivated.
        if (state)
            _playerInput.ActivateInput();
        else
            _playerInput.DeactivateInput();

        Debug.Log("Player Control Enabled: " + state);
    }
    #endregion

    #region Save System Handling
    public void SetActionsFromSave()
    {
        // An empty saved string leaves the default bindings in place.
        var rebinds = SaveSystem.GetSettings_General_InputConfig();
        Singleton<UserInput>.Instance.GetPlayerInput().actions.LoadBindingOverridesFromJson(rebinds);
    }

    public void SetActions_Reset()
    {
        // Clears the stored config on the loaded settings object; this method does not write it to
        // storage.
        SaveSystem.Load_Settings_General().inputConfig = "";
        // Empty JSON removes all overrides, returning every action to its asset default.
        Singleton<UserInput>.Instance.GetPlayerInput().actions.LoadBindingOverridesFromJson("");
    }
    #endregion

}
