/*
 * Turns an input action's bindings into a TextMeshPro sprite tag such as "<sprite=0>" for the
 * active input type. The string overload of GetInputBindingKey finds the action, either on the
 * UserInput singleton's PlayerInput or on a new MenuInputActions, and passes it to the InputAction
 * overload. That overload picks the first binding whose device layout matches the requested type,
 * or the latest device's type. It then derives a key name from the path, and for keyboard bindings
 * from the display string, and looks it up in the table. The static inputType field is the shared
 * current-type value that InputDeviceChangeHandler writes and reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public static class InputHandler
{
    // Dictionary that maps input binding keys (like button names) to private use area unicode (TMP SpriteAsset Keycaps)
    private static Dictionary<string, int> dicBindingKeyTranslate = new()
    {
        { "buttonSouth", 0 },
        { "buttonNorth", 1 },
        { "buttonEast", 2 },
        { "buttonWest", 3 },
        { "start", 5 },
        { "select", 6 },
        { "leftStickPress", 8 },
        { "rightStickPress", 15 },
        { "up", 23 },
        { "left", 24 },
        { "right", 25 },
        { "down", 26 },
        { "leftShoulder", 27 },
        { "rightShoulder", 28 },
        { "leftTrigger", 29 },
        { "rightTrigger", 30 },
        { "btn_not_found", 31 },
        { "LMB", 0 },
        { "RMB", 1 },
        { "0", 2 },
        { "Num 0", 2 },
        { "1", 3 },
        { "Num 1", 3 },
        { "2", 4 },
        { "Num 2", 4 },
        { "3", 5 },
        { "Num 3", 5 },
        { "4", 6 },
        { "Num 4", 6 },
        { "5", 7 },
        { "Num 5", 7 },
        { "6", 8 },
        { "Num 6", 8 },
        { "7", 9 },
        { "Num 7", 9 },
        { "8", 10 },
        { "Num 8", 10 },
        { "9", 11 },
        { "Num 9", 11 },
        { "A", 12 },
        { "B", 13 },
        { "C", 14 },
        { "Ç", 15 },
        { "D", 16 },
        { "E", 17 },
        { "F", 18 },
        { "G", 19 },
        { "Ğ", 20 },
        { "H", 21 },
        { "I", 22 },
        { "İ", 23 },
        { "O", 24 },
        { "Ö", 25 },
        { "J", 26 },
        { "K", 27 },
        { "L", 28 },
        { "M", 29 },
        { "N", 30 },
        { "P", 31 },
        { "Q", 32 },
        { "R", 33 },
        { "S", 34 },
        { "Ş", 35 },
        { "T", 36 },
        { "U", 37 },
        { "Ü", 38 },
        { "V", 39 },
        { "Y", 40 },
        { "Z", 41 },
        { "F1", 42 },
        { "F2", 43 },
        { "F3", 44 },
        { "F4", 45 },
        { "F5", 46 },
        { "F6", 47 },
        { "F7", 48 },
        { "F8", 49 },
        { "F9", 50 },
        { "F10", 51 },
        { "F11", 52 },
        { "F12", 53 },
        { "X", 54 },
        { "Up", 55 },
        { "Down", 56 },
        { "Left", 57 },
        { "Right", 58 },
        { "*", 59 },
        { "Num *", 59 },
        { "[", 60 },
        { "]", 61 },
        { "Print Screen", 62 },
        { "Scroll Lock", 63 },
        { "Break", 64 },
        { "Insert", 65 },
        { "Home", 66 },
        { "Page Up", 67 },
        { "Delete", 68 },
        { "End", 69 },
        { "Page Down", 70 },
        { "key_not_found", 71 },
        { "é", 72 },
        { "Tab", 73 },
        { "Caps Lock", 74 },
        { "Shift", 75 },
        { "Left Shift", 75 },
        { "Ctrl", 76 },
        { "Left Ctrl", 76 },
        { "Left Control", 76 },
        { "Right Control", 104},
        { "Right Ctrl", 104 },
        { "Left Windows", 77 },
        { "Right Windows", 77 },
        { "Alt", 78 },
        { "Left Alt", 78 },
        { "Space", 79 },
        { "Right Alt", 80 },
        { "Application", 81 },
        { "\"", 82 },
        { ";", 83 },
        { ",", 84 },
        { ".", 85 },
        { "Num .", 85 },
        { "Backspace", 86 },
        { "Enter", 87 },
        { "Num Enter", 87 },
        { "<", 88 },
        { ">", 89 },
        { "/", 90 },
        { "Num /", 90 },
        { "\\", 91 },
        { "|", 92 },
        { "+", 93 },
        { "numpadPlus", 93 },
        { "Esc", 94 },
        { "Right Shift", 95 },
        { "W", 96 },
        { "MMB", 97 },
        { "Forward", 99 },
        { "Backward", 100 },
        { "?", 101},
        { "-", 102 },
        { "_", 102},
        { "=", 103 }
    };

    /// <summary>
    /// Written by InputDeviceChangeHandler on device switches and by its GetLatestDevice, which
    /// returns this value while no device has been seen yet.
    /// </summary>
    [HideInInspector]
    public static InputType inputType; // Stores the current input type (keyboard or controller)

    // Converts the input binding into an InputType (Keyboard or Gamepad)
    private static InputType GetInputTypeFromBinding(InputBinding binding)
    {
        // For a path like "<Gamepad>/buttonSouth" the text between the angle brackets, "Gamepad",
        // is the layout name parsed below.
        string strBinding = StringCustom.GetStringBetweenTwoStrings(binding.effectivePath, "<", ">"); // Extract the binding's device type (e.g., Keyboard or Gamepad)

        // Mouse bindings count as keyboard bindings, matching InputDeviceChangeHandler, which also
        // groups a mouse with the keyboard.
        if (strBinding == "Mouse") // If it's a mouse, treat it as a keyboard input
            strBinding = "Keyboard";

        // Throws when the layout name is not an InputType member, e.g. for a composite; the caller
        // then skips that binding.
        return (InputType)Enum.Parse(typeof(InputType), strBinding); // Convert to InputType
    }


    // Gets only one binding key for the input action
    public static string GetInputBindingKey(string inputActionName, InputActionType inputActionType, InputType inputType = InputType.Empty)
    {
        InputAction inputAction = null;
        try
        {
            switch (inputActionType)
            {
                case InputActionType.Player:
                    // Player actions come from the live PlayerInput, which carries the overrides
                    // loaded in UserInput.SetActionsFromSave.
                    UserInput userInput = Singleton<UserInput>.Instance;
                    PlayerInput playerInput = userInput.GetPlayerInput();
                    var actions = playerInput.actions;
                    inputAction = actions.FindAction(inputActionName);
                    break;
                case InputActionType.Menu:
                    // A fresh MenuInputActions instance is created on every call for the menu
                    // lookup.
                    MenuInputActions inputActions_menu = new MenuInputActions();
                    inputAction = inputActions_menu.FindAction(inputActionName);
                    break;
            }
        }
        catch (Exception e)
        {
            // Any exception during the lookup is logged and yields an empty string, the same
            // result as an unknown action name.
            Debug.Log("ERROR: InputHandler.GetInputBindingKey() - " + e.Message);
            return "";
        }

        if (inputAction == null)
            return "";

        // Returns the sprite tag of the binding key
        return GetInputBindingKey(inputAction, inputType);
    }
    public static string GetInputBindingKey(InputAction inputAction, InputType inputType)
    {
        if (inputAction == null)
            return "";

        try
        {
            InputType inputTypeFinal = inputType;
            // Empty means "whatever was used last", so the caller can omit the type and follow the
            // player's current device.
            if (inputTypeFinal == InputType.Empty)
                inputTypeFinal = Singleton<InputDeviceChangeHandler>.Instance.GetLatestDevice();

            string strBindingKey = "";
            // Only the first binding matching the type produces a tag, because the loop returns
            // inside; if none match, the method ends with "".
            foreach (InputBinding binding in inputAction.bindings)
            {
                InputType bindingType;
                try { bindingType = GetInputTypeFromBinding(binding); }
                catch (Exception) { continue; }
                if (bindingType != inputTypeFinal)
                    continue;

                // The path-derived name is the result for gamepad bindings; for keyboard bindings
                // it is only a fallback for the display string.
                strBindingKey = GetBindingKey(binding);

                if (GetInputTypeFromBinding(binding) == InputType.Keyboard)
                {
                    string displayString = strBindingKey;
                    string deviceLayoutName;
                    string controlPath;

                    // The first binding with the same effective path gives the index; at -1 the
                    // path-derived name is kept as the display string.
                    int indexBinding = inputAction.bindings.IndexOf(x => x.effectivePath == binding.effectivePath);
                    if (indexBinding != -1)
                        displayString = inputAction.GetBindingDisplayString(indexBinding, out deviceLayoutName, out controlPath);

                    // A display string over two characters wrapped in double quotes loses all its
                    // quote characters, while a lone quote (length 1) stays as is and matches the
                    // "\"" table entry.
                    if (displayString.Length > 2 && displayString.Substring(0, 1) == "\"" && displayString.Substring(displayString.Length - 1, 1) == "\"")
                        displayString = displayString.Replace("\"", "");

                    // i key has different values based on language sometimes, so we need to check them all
                    bool bCheckI = displayString == "i" || displayString == "İ" || displayString == "ı" || displayString == "I";
                    if (bCheckI)
                    {
                        // Example: a path key "i" (length 1) with display "ı" becomes "I" and maps
                        // to 22; any other variant combination becomes "İ" and maps to 23.
                        if (strBindingKey.Length == 1 && displayString.Length == 1)
                            displayString = "I";
                        else
                            displayString = "İ";
                    }

                    strBindingKey = displayString;
                }

                // Unknown names fall back to the keyboard or gamepad "not found" entry, so a
                // matching binding always yields a tag and never an empty string.
                int intBindingKey = 0;
                if (dicBindingKeyTranslate.ContainsKey(strBindingKey))
                    intBindingKey = dicBindingKeyTranslate[strBindingKey];
                else if (GetInputTypeFromBinding(binding) == InputType.Keyboard)
                    intBindingKey = dicBindingKeyTranslate["key_not_found"];
                else
                    intBindingKey = dicBindingKeyTranslate["btn_not_found"];

                return "<sprite=" + intBindingKey + ">";
            }
        }
        catch (Exception e)
        {
            Debug.LogError("InputHandler - GetInputBindingKey - " + e.Message);
        }

        return "";
    }

    /// <summary>
    /// When the path contains "(" the text between the parentheses is the key name; otherwise
    /// StringCustom.GetStringAfterString is applied with "/".
    /// </summary>
    public static string GetBindingKey(InputBinding binding)
    {
        string bindingKey = "";

        if (binding.effectivePath.Contains("("))
            bindingKey = StringCustom.GetStringBetweenTwoStrings(binding.effectivePath, "(", ")");
        else
            bindingKey = StringCustom.GetStringAfterString(binding.effectivePath, "/");

        return bindingKey;
    }

    /// <summary>
    /// Applies the same rule as the InputBinding overload to a raw path string.
    /// </summary>
    public static string GetBindingKey(string effectivePath)
    {
        string bindingKey = "";

        if (effectivePath.Contains("("))
            bindingKey = StringCustom.GetStringBetweenTwoStrings(effectivePath, "(", ")");
        else
            bindingKey = StringCustom.GetStringAfterString(effectivePath, "/");

        return bindingKey;
    }
}
