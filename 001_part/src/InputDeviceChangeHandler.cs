using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Controls;

/// <summary>
/// Handles input device changes and notifies all registered UI components of the _latest device.
/// </summary>
public class InputDeviceChangeHandler : Singleton<InputDeviceChangeHandler>
{
    // Stores the last used input device.
    private InputDevice m_LastUsedDevice;

    // UI controller for enabling/disabling UI elements based on device changes.
    private SceneController sceneController;

    #region Unity Methods

    /// <summary>
    /// Subscribes to input system events and initializes UI for the _latest device.
    /// </summary>
    private void OnEnable()
    {
        // onEvent fires for every input event from any device, so the handler below runs often and
        // returns early on most of them.
        InputSystem.onEvent += OnInputSystemEvent;
        InputSystem.onDeviceChange += OnDeviceChange;
        // SetInitials runs before the first UpdateUI so the scene controller lookup is done even
        // if no input event arrives first.
        SetInitials();
        // Start the UI update process for the _latest device input type
        UpdateUI(InputHandler.inputType);
    }

    /// <summary>
    /// Looks up the SceneController once; later calls return early after it is found. Throws if no
    /// object is tagged MainCameraParent.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null)
            return;
        var gameObjMainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = gameObjMainCameraParent.GetComponent<SceneController>();
    }

    /// <summary>
    /// Unsubscribes from input system events.
    /// </summary>
    private void OnDisable()
    {
        // Both handlers must be removed here, or the static InputSystem events keep calling into a
        // disabled or destroyed handler.
        InputSystem.onEvent -= OnInputSystemEvent;
        InputSystem.onDeviceChange -= OnDeviceChange;
    }

    #endregion

    #region Input System Handling

    /// <summary>
    /// Called when an input event occurs; checks if the device is supported and different from the _latest device.
    /// </summary>
    private void OnInputSystemEvent(InputEventPtr eventPtr, InputDevice device)
    {
        // Ignore if the device is the same as the _latest device
        if (m_LastUsedDevice == device)
            return;

        // Check if a device was used before
        if (m_LastUsedDevice != null)
        {
            // Do not change from keyboard to mouse and vice versa
            if ((m_LastUsedDevice.displayName == "Keyboard" && device.displayName == "Mouse")
                || (m_LastUsedDevice.displayName == "Mouse" && device.displayName == "Keyboard"))
                return;
        }

        // Called on every device switch because the handler can be enabled before the tagged
        // camera object exists.
        SetInitials();

        // Check if the input event is a valid one and has changed.
        if (eventPtr.type == StateEvent.Type && !eventPtr.EnumerateChangedControls(device: device, 0.0001F).Any())
            return;

        // If the device is a mouse, ignore and keep the _latest device as the keyboard.
        if (device.displayName == "Mouse")
        {
            // Check if some device is a keyboard to set the _latest keyboard
            foreach (InputDevice inputDevice in InputSystem.devices)
                if (inputDevice.displayName == "Keyboard")
                    device = inputDevice;
        }

        // After the mouse remap above, a stored mouse is kept only when no keyboard device exists.
        m_LastUsedDevice = device;
        // Determine the input type: Keyboard and Mouse are treated as keyboard inputs.
        if (device.displayName == "Keyboard" || device.displayName == "Mouse")
            InputHandler.inputType = InputType.Keyboard;
        else
            InputHandler.inputType = InputType.Gamepad;   // Default to gamepad for other devices.

        // Refreshes icons for the device that just became current; registered items ignore the
        // change when locked to the other type.
        UpdateUI();
    }

    /// <summary>
    /// Returns the _latest input device type.
    /// Returns Keyboard for keyboard/mouse devices, otherwise returns Gamepad.
    /// </summary>
    public InputType GetLatestDevice()
    {
        // Reading the latest device also writes InputHandler.inputType, so callers see the static
        // value and the handler agree.
        SetInitials();

        // Before any input event has been seen, the static type set elsewhere (or its default) is
        // returned unchanged.
        if (m_LastUsedDevice == null)
            return InputHandler.inputType;

        if (m_LastUsedDevice.displayName == "Keyboard" || m_LastUsedDevice.displayName == "Mouse")
        {
            InputType inputType = InputType.Keyboard;
            InputHandler.inputType = inputType;
            return inputType;
        }

        InputType inputType_other = InputType.Gamepad;
        InputHandler.inputType = inputType_other;
        return inputType_other;
    }

    #endregion

    #region UI List and Update Methods

    // List of UI components that need to be updated on device changes.
    private List<InputDeviceChange_UI> listUI = new();

    /// <summary>
    /// Adds a UI component to the list if it isn't already present.
    /// </summary>
    public void AddToUIList(InputDeviceChange_UI uiItem)
    {
        // Each UI item registers from its OnEnable, so repeated enables would otherwise add
        // duplicates and invoke events twice.
        if (listUI.Contains(uiItem))
            return;

        listUI.Add(uiItem);
    }

    /// <summary>
    /// Updates all registered UI components based on the _latest device.
    /// </summary>
    public void UpdateUI()
    {
        foreach (InputDeviceChange_UI uiItem in listUI)
        {
            // Passes the device rather than the type, so a null device here throws inside the
            // item; this path runs only after a device has been stored.
            uiItem.UpdateUI(m_LastUsedDevice);
        }
    }

    /// <summary>
    /// Updates all registered UI components based on given input type.
    /// </summary>
    private void UpdateUI(InputType inputType)
    {
        foreach (InputDeviceChange_UI uiItem in listUI)
        {
            uiItem.UpdateUI(inputType);
        }
    }
    #endregion

    #region Device Changes Handling
    /// <summary>
    /// Handles device addition/removal and pauses the game when a device is removed.
    /// </summary>
    /// <param name="device">The input device that changed.</param>
    /// <param name="change">The type of device change.</param>
    private void OnDeviceChange(InputDevice device, InputDeviceChange change)
    {
        switch (change)
        {
            case InputDeviceChange.Added:
                // New Device.
                Debug.Log("Device added: " + device);
                break;
            case InputDeviceChange.Removed:
                // Device was removed
                Debug.Log("Device removed: " + device);
                // Removal events can arrive before the scene controller is found, in which case
                // the game is not paused.
                if (sceneController == null)
                    return;

                if (sceneController.uiController == null)
                    return;

                // Any removed device, including a keyboard or mouse, pauses the game.
                sceneController.uiController.Pause_Set(true);
                break;
        }
    }
    #endregion
}
