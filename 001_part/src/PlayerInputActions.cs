// Written by hand in the shape of the class that the engine's input generator makes from the game's
// input asset (the asset is not in the repository): the asset JSON holds the gameplay actions that the
// game's code looks up by name, with default keyboard, mouse and gamepad bindings.
using UnityEngine.InputSystem;

/// <summary>
/// The gameplay actions. Every instance builds its own copy of the asset, so its actions, callbacks and
/// binding overrides are separate from other instances (PlayerInput's asset included).
/// </summary>
public class PlayerInputActions
{
    public InputActionAsset asset { get; }

    public PlayerInputActions()
    {
        asset = InputActionAsset.FromJson("""
        {
            "name": "PlayerInputActions",
            "maps": [
                {
                    "name": "gameplay",
                    "actions": [
                        { "name": "move", "type": "Value" },
                        { "name": "jump", "type": "Button" },
                        { "name": "roll", "type": "Button" },
                        { "name": "melee", "type": "Button" },
                        { "name": "hammer", "type": "Button" },
                        { "name": "fire", "type": "Button" },
                        { "name": "fire_secondary", "type": "Button" },
                        { "name": "shield", "type": "Button" },
                        { "name": "interact", "type": "Button" },
                        { "name": "disguise", "type": "Button" }
                    ],
                    "bindings": [
                        { "path": "<Gamepad>/leftStick", "action": "move" },
                        { "path": "<Gamepad>/dpad", "action": "move" },
                        { "path": "<Keyboard>/space", "action": "jump" },
                        { "path": "<Gamepad>/buttonSouth", "action": "jump" },
                        { "path": "<Keyboard>/leftShift", "action": "roll" },
                        { "path": "<Gamepad>/buttonEast", "action": "roll" },
                        { "path": "<Keyboard>/f", "action": "melee" },
                        { "path": "<Gamepad>/buttonWest", "action": "melee" },
                        { "path": "<Keyboard>/q", "action": "hammer" },
                        { "path": "<Gamepad>/leftShoulder", "action": "hammer" },
                        { "path": "<Mouse>/leftButton", "action": "fire" },
                        { "path": "<Gamepad>/rightTrigger", "action": "fire" },
                        { "path": "<Keyboard>/r", "action": "fire_secondary" },
                        { "path": "<Gamepad>/rightShoulder", "action": "fire_secondary" },
                        { "path": "<Mouse>/rightButton", "action": "shield" },
                        { "path": "<Gamepad>/leftTrigger", "action": "shield" },
                        { "path": "<Keyboard>/e", "action": "interact" },
                        { "path": "<Gamepad>/buttonNorth", "action": "interact" },
                        { "path": "<Keyboard>/c", "action": "disguise" },
                        { "path": "<Gamepad>/rightStickPress", "action": "disguise" }
                    ]
                }
            ]
        }
        """);
        m_Gameplay = asset.FindActionMap("gameplay", throwIfNotFound: true);
        m_Gameplay_hammer = m_Gameplay.FindAction("hammer", throwIfNotFound: true);
    }

    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }

    // gameplay
    private readonly InputActionMap m_Gameplay;
    private readonly InputAction m_Gameplay_hammer;

    public struct GameplayActions
    {
        private PlayerInputActions m_Wrapper;

        public GameplayActions(PlayerInputActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction @hammer => m_Wrapper.m_Gameplay_hammer;
    }

    public GameplayActions @gameplay => new GameplayActions(this);
}
