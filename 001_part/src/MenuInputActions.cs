// Written by hand in the shape of the class that the engine's input generator makes from the game's
// input asset (the asset is not in the repository): the asset JSON holds the menu actions that the
// game's code uses, with default keyboard, mouse and gamepad bindings.
using UnityEngine.InputSystem;

/// <summary>
/// The menu actions. Every instance builds its own copy of the asset, so each menu enables, disables
/// and subscribes to its own actions.
/// </summary>
public class MenuInputActions
{
    /// <summary>
    /// Assigned once, in the constructor. Enable, Disable and FindAction all act on this asset, and
    /// every cached action field below was looked up in it.
    /// </summary>
    public InputActionAsset asset { get; }

    public MenuInputActions()
    {
        // One control can feed two actions here: gamepad buttonSouth fires both confirm and any,
        // and gamepad start fires both skip and any, so a menu listening to both pairs sees one
        // press twice. analog is bound to the whole left stick and so reads a Vector2, while
        // scroll reads a single float from the mouse scroll y or the right stick's y axis.
        asset = InputActionAsset.FromJson("""
        {
            "name": "MenuInputActions",
            "maps": [
                {
                    "name": "menu",
                    "actions": [
                        { "name": "up", "type": "Button" },
                        { "name": "down", "type": "Button" },
                        { "name": "left", "type": "Button" },
                        { "name": "right", "type": "Button" },
                        { "name": "confirm", "type": "Button" },
                        { "name": "back", "type": "Button" },
                        { "name": "skip", "type": "Button" },
                        { "name": "any", "type": "Button" },
                        { "name": "default", "type": "Button" },
                        { "name": "tab_left", "type": "Button" },
                        { "name": "tab_right", "type": "Button" },
                        { "name": "analog", "type": "Value" },
                        { "name": "scroll", "type": "Value" }
                    ],
                    "bindings": [
                        { "path": "<Keyboard>/upArrow", "action": "up" },
                        { "path": "<Keyboard>/w", "action": "up" },
                        { "path": "<Gamepad>/dpad/up", "action": "up" },
                        { "path": "<Keyboard>/downArrow", "action": "down" },
                        { "path": "<Keyboard>/s", "action": "down" },
                        { "path": "<Gamepad>/dpad/down", "action": "down" },
                        { "path": "<Keyboard>/leftArrow", "action": "left" },
                        { "path": "<Keyboard>/a", "action": "left" },
                        { "path": "<Gamepad>/dpad/left", "action": "left" },
                        { "path": "<Keyboard>/rightArrow", "action": "right" },
                        { "path": "<Keyboard>/d", "action": "right" },
                        { "path": "<Gamepad>/dpad/right", "action": "right" },
                        { "path": "<Keyboard>/enter", "action": "confirm" },
                        { "path": "<Keyboard>/space", "action": "confirm" },
                        { "path": "<Gamepad>/buttonSouth", "action": "confirm" },
                        { "path": "<Keyboard>/escape", "action": "back" },
                        { "path": "<Gamepad>/buttonEast", "action": "back" },
                        { "path": "<Keyboard>/tab", "action": "skip" },
                        { "path": "<Gamepad>/start", "action": "skip" },
                        { "path": "<Keyboard>/anyKey", "action": "any" },
                        { "path": "<Mouse>/leftButton", "action": "any" },
                        { "path": "<Gamepad>/buttonSouth", "action": "any" },
                        { "path": "<Gamepad>/start", "action": "any" },
                        { "path": "<Keyboard>/r", "action": "default" },
                        { "path": "<Gamepad>/buttonNorth", "action": "default" },
                        { "path": "<Keyboard>/q", "action": "tab_left" },
                        { "path": "<Gamepad>/leftShoulder", "action": "tab_left" },
                        { "path": "<Keyboard>/e", "action": "tab_right" },
                        { "path": "<Gamepad>/rightShoulder", "action": "tab_right" },
                        { "path": "<Gamepad>/leftStick", "action": "analog" },
                        { "path": "<Mouse>/scroll/y", "action": "scroll" },
                        { "path": "<Gamepad>/rightStick/y", "action": "scroll" }
                    ]
                }
            ]
        }
        """);
        // With throwIfNotFound set, the names here must match the JSON. Renaming a map or action
        // in only one place makes the constructor throw rather than leave a field null.
        m_Menu = asset.FindActionMap("menu", throwIfNotFound: true);
        // Each action is found once here and cached, so later reads through MenuActions need no
        // name lookup.
        m_Menu_up = m_Menu.FindAction("up", throwIfNotFound: true);
        m_Menu_down = m_Menu.FindAction("down", throwIfNotFound: true);
        m_Menu_left = m_Menu.FindAction("left", throwIfNotFound: true);
        m_Menu_right = m_Menu.FindAction("right", throwIfNotFound: true);
        m_Menu_confirm = m_Menu.FindAction("confirm", throwIfNotFound: true);
        m_Menu_back = m_Menu.FindAction("back", throwIfNotFound: true);
        m_Menu_skip = m_Menu.FindAction("skip", throwIfNotFound: true);
        m_Menu_any = m_Menu.FindAction("any", throwIfNotFound: true);
        m_Menu_default = m_Menu.FindAction("default", throwIfNotFound: true);
        m_Menu_tab_left = m_Menu.FindAction("tab_left", throwIfNotFound: true);
        m_Menu_tab_right = m_Menu.FindAction("tab_right", throwIfNotFound: true);
        m_Menu_analog = m_Menu.FindAction("analog", throwIfNotFound: true);
        m_Menu_scroll = m_Menu.FindAction("scroll", throwIfNotFound: true);
    }

    /// <summary>
    /// Enables the menu map and all thirteen of its actions. Until this is called, none of them
    /// reports input, and only this instance's asset is affected.
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    /// <summary>
    /// Disables every action of this instance's asset. Other instances keep their own enabled
    /// state.
    /// </summary>
    public void Disable()
    {
        asset.Disable();
    }

    /// <summary>
    /// Searches the whole asset by name or id. With the default false, an unknown name returns null
    /// instead of throwing.
    /// </summary>
    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        return asset.FindAction(actionNameOrId, throwIfNotFound);
    }

    // menu
    private readonly InputActionMap m_Menu;
    /// <summary>
    /// Readonly and set only by the constructor, so each field keeps pointing at the action from
    /// this instance's asset. MenuActions reads these fields.
    /// </summary>
    private readonly InputAction m_Menu_up;
    private readonly InputAction m_Menu_down;
    private readonly InputAction m_Menu_left;
    private readonly InputAction m_Menu_right;
    private readonly InputAction m_Menu_confirm;
    private readonly InputAction m_Menu_back;
    private readonly InputAction m_Menu_skip;
    private readonly InputAction m_Menu_any;
    private readonly InputAction m_Menu_default;
    private readonly InputAction m_Menu_tab_left;
    private readonly InputAction m_Menu_tab_right;
    private readonly InputAction m_Menu_analog;
    private readonly InputAction m_Menu_scroll;

    /// <summary>
    /// Holds only a reference to the owning instance, so copying it is cheap and every copy reads
    /// the same actions. Because it is nested, it can read the owner's private fields.
    /// </summary>
    public struct MenuActions
    {
        private MenuInputActions m_Wrapper;

        public MenuActions(MenuInputActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// The @ prefix lets default be a member name even though it is a C# keyword. The others
        /// carry it too, and every name matches its JSON action.
        /// </summary>
        public InputAction @up => m_Wrapper.m_Menu_up;
        public InputAction @down => m_Wrapper.m_Menu_down;
        public InputAction @left => m_Wrapper.m_Menu_left;
        public InputAction @right => m_Wrapper.m_Menu_right;
        public InputAction @confirm => m_Wrapper.m_Menu_confirm;
        public InputAction @back => m_Wrapper.m_Menu_back;
        public InputAction @skip => m_Wrapper.m_Menu_skip;
        public InputAction @any => m_Wrapper.m_Menu_any;
        public InputAction @default => m_Wrapper.m_Menu_default;
        public InputAction @tab_left => m_Wrapper.m_Menu_tab_left;
        public InputAction @tab_right => m_Wrapper.m_Menu_tab_right;
        public InputAction @analog => m_Wrapper.m_Menu_analog;
        public InputAction @scroll => m_Wrapper.m_Menu_scroll;
    }

    /// <summary>
    /// Builds a new wrapper on each access, but every wrapper returns the same cached InputAction
    /// objects. A handler subscribed through one wrapper is therefore seen through any other.
    /// </summary>
    public MenuActions @menu => new MenuActions(this);
}
