using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

/// <summary>
/// Handles UI updates based on the current input device.
/// </summary>
public class InputDeviceChange_UI : MonoBehaviour
{
    /// <summary>
    /// Serialized with the component and not read by the code in this class.
    /// </summary>
    public InputActionType inputActionType;

    public bool onlyOneInput = false;
    public InputType onlyOneInput_Type;

    #region Events
    [Header("Events")]
    [SerializeField]
    UnityEvent events_OnKeyboard;
    [SerializeField]
    UnityEvent events_OnGamepad;
    #endregion

    // The text component that will display the input
    private UITextItem textItem;

    // Reference to the InputDeviceChangeHandler singleton instance
    private InputDeviceChangeHandler inputDeviceChangeHandler;

    // References to the UI controllers, not visible in the Inspector
    [HideInInspector]
    public UIController uiController;

    [HideInInspector]
    public UIController_MainMenu uiController_MainMenu;

    // Called when the object is enabled. It sets up the initial references and updates the UI
    private void OnEnable()
    {
        // Registration with the handler happens inside SetInitials, so it must run before UpdateUI
        // reads inputDeviceChangeHandler.
        SetInitials();
        // Set up initial references and UI
        UpdateUI();
    }

    // Sets up initial references to UI controllers and singleton instances
    private void SetInitials()
    {
        // If we've already set up the UI controllers, no need to proceed further
        if (uiController != null || uiController_MainMenu != null)
            return;


        // Any exception is logged and swallowed, leaving later references null; UpdateUI then
        // throws on a null handler.
        try
        {
            // Find the main canvas in the scene by tag
            var gameObjCanvas = GameObject.FindGameObjectWithTag("MainCanvas");

            // Without a MainCanvas no UI controller is looked up; registration still happens below.
            // Try to get the main UIController from the found object
            if (gameObjCanvas != null)
                uiController = gameObjCanvas.GetComponent<UIController>();

            // If it's null, try to get the main menu UI controller instead
            if (uiController == null && gameObjCanvas != null)
                uiController_MainMenu = gameObjCanvas.GetComponent<UIController_MainMenu>();

            // Get the singleton instance of the InputDeviceChangeHandler
            inputDeviceChangeHandler = Singleton<InputDeviceChangeHandler>.Instance;

            // Register this UI object to be updated when the input device changes
            inputDeviceChangeHandler.AddToUIList(this);

            // Get the UITextItem component attached to this game object
            if (textItem == null)
                textItem = GetComponent<UITextItem>();
        }
        catch (Exception e)
        {
            Debug.LogError("InputDeviceChange_UI - SetInitials - " + e.Message);
        }
    }

    // Updates the UI based on the current input device
    public void UpdateUI()
    {
        // Get the _latest input device and update accordingly
        InputType inputType = inputDeviceChangeHandler.GetLatestDevice();
        // The same sprite and event logic is shared by all three UpdateUI overloads.
        UpdateUI(inputType);
    }
    /// <summary>
    /// A keyboard or a mouse maps to keyboard here; any other device is treated as a gamepad.
    /// </summary>
    public void UpdateUI(InputDevice inputDevice)
    {
        // Check which device is active and show the right UI
        if (inputDevice.displayName == "Keyboard" || inputDevice.displayName == "Mouse")
        {
            // When locked to one input type, updates for the other type are dropped entirely, so
            // its events never fire.
            if (onlyOneInput && onlyOneInput_Type != InputType.Keyboard)
                return;

            UpdateUI(InputType.Keyboard);
        }
        else
        {
            if (onlyOneInput && onlyOneInput_Type != InputType.Gamepad)
                return;

            UpdateUI(InputType.Gamepad);
        }
    }
    /// <summary>
    /// Unlike the device overload, this one does not check onlyOneInput before invoking events;
    /// only the sprite asset is forced to the locked type.
    /// </summary>
    public void UpdateUI(InputType inputType)
    {
        if (inputType == InputType.Keyboard)
        {
            // Trigger keyboard-specific UI events if any are attached
            if (events_OnKeyboard != null)
            {
                events_OnKeyboard.Invoke();
            }
        }
        else
        {
            // Trigger gamepad-specific UI events if any are attached
            if (events_OnGamepad != null)
            {
                events_OnGamepad.Invoke();
            }
        }

        // Update the sprite asset for the text based on the input device
        UpdateTextSpriteAsset(inputType);
    }

    // Updates the text component to display the correct input icons (e.g., keyboard or gamepad icons)
    private void UpdateTextSpriteAsset(InputType inputType)
    {
        // If there's no text item or text component, no need to update
        if (textItem == null)
            return;

        if (textItem.txtPro == null)
            return;

        // A locked item always shows its own type's icons, whatever device is active.
        if (onlyOneInput)
            inputType = onlyOneInput_Type;

        // If we have the main game UI controller, update the text with the proper input assets
        if (uiController != null)
        {
            // The main game controller takes precedence over the main menu controller; at most one
            // is set by SetInitials.
            textItem.UpdateSpriteAsset(uiController.GetInput_TextSpriteAsset(inputType));
            return;
        }

        // If we have the main menu UI controller, update it similarly
        if (uiController_MainMenu != null)
        {
            textItem.UpdateSpriteAsset(uiController_MainMenu.GetInput_TextSpriteAsset(inputType));
            return;
        }

        // If no UI controller is found, fall back to the global UI_InputSpriteAsset singleton
        textItem.UpdateSpriteAsset(Singleton<UI_InputSpriteAsset>.Instance.GetInput_TextSpriteAsset(inputType));
    }
}
