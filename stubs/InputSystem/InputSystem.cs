// Stand-in for the engine's Input System package (UnityEngine.InputSystem): the InputSystem class with
// its devices and events, and the stand-in device. There is no hardware: the host or a test presses,
// holds and releases actions by name ("jump", "menu.confirm"), through the keyboard or a gamepad.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange
    {
        Added,
        Removed
    }

    public class InputControl
    {
        internal readonly string m_Name;
        internal float m_Magnitude;

        internal InputControl(string name)
        {
            m_Name = name;
        }
    }

    public class InputDevice : InputControl
    {
        private readonly Dictionary<string, InputControl> m_Controls = new Dictionary<string, InputControl>();

        internal InputDevice(string layout) : base(layout)
        {
        }

        public string displayName => m_Name;

        internal InputControl GetControl(string path)
        {
            if (!m_Controls.TryGetValue(path, out InputControl control))
                m_Controls[path] = control = new InputControl(path);
            return control;
        }

        public override string ToString()
        {
            return m_Name + ":/" + m_Name;
        }
    }

    public static class InputSystem
    {
        /// <summary>Enabled actions in the order they were enabled: the ones the device reaches.</summary>
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        private static readonly InputDevice s_Keyboard = new InputDevice("Keyboard");
        private static readonly List<InputDevice> s_Devices = new List<InputDevice> { s_Keyboard, new InputDevice("Mouse") };

        public static event Action<InputEventPtr, InputDevice> onEvent;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(s_Devices.ToArray());

        /// <summary>Presses and releases every enabled action of that name; returns how many there were.</summary>
        public static int Press(string actionName, bool gamepad = false)
        {
            int count = Hold(actionName, new Vector2(1f, 0f), gamepad);
            Release(actionName, gamepad);
            return count;
        }

        /// <summary>Holds a button or an axis at a value until Release.</summary>
        public static int Hold(string actionName, float value, bool gamepad = false)
        {
            return Hold(actionName, new Vector2(value, 0f), gamepad);
        }

        /// <summary>Holds a stick at a value until Release; ReadValue&lt;Vector2&gt;() returns it.</summary>
        public static int Hold(string actionName, Vector2 value, bool gamepad = false)
        {
            return Actuate(actionName, value, gamepad);
        }

        public static int Release(string actionName, bool gamepad = false)
        {
            return Actuate(actionName, new Vector2(0f, 0f), gamepad);
        }

        /// <summary>One state event from the device: event listeners first, then the actions, as in the engine.</summary>
        private static int Actuate(string actionName, Vector2 value, bool gamepad)
        {
            InputDevice device = gamepad ? Gamepad() : s_Keyboard;
            List<InputAction> actions = s_EnabledActions.FindAll(a => a.Matches(actionName));
            InputControl control = device.GetControl(actions.Count > 0 ? ControlPathOn(actions[0], device) : actionName);
            float magnitude = (float)Math.Sqrt(value.x * value.x + value.y * value.y);
            float change = Math.Abs(magnitude - control.m_Magnitude);
            control.m_Magnitude = magnitude;

            var eventPtr = new InputEventPtr(StateEvent.Type, device, control, change);
            if (onEvent != null)
            {
                foreach (Action<InputEventPtr, InputDevice> listener in onEvent.GetInvocationList())
                {
                    try
                    {
                        listener(eventPtr, device);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            foreach (InputAction action in actions)
                action.Actuate(value);
            return actions.Count;
        }

        private static InputDevice Gamepad()
        {
            InputDevice gamepad = s_Devices.Find(d => d.displayName == "Gamepad");
            if (gamepad != null)
                return gamepad;
            gamepad = new InputDevice("Gamepad");
            s_Devices.Add(gamepad);
            RaiseDeviceChange(gamepad, InputDeviceChange.Added);
            return gamepad;
        }

        private static void RaiseDeviceChange(InputDevice device, InputDeviceChange change)
        {
            if (onDeviceChange == null)
                return;
            foreach (Action<InputDevice, InputDeviceChange> listener in onDeviceChange.GetInvocationList())
            {
                try
                {
                    listener(device, change);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>The control of the action's first binding on the device ("space" for jump on the keyboard), else the action's name.</summary>
        private static string ControlPathOn(InputAction action, InputDevice device)
        {
            foreach (InputBinding binding in action.m_Bindings)
                if (LayoutOf(binding.effectivePath) == device.displayName)
                    return ControlOf(binding.effectivePath);
            return action.name;
        }

        /// <summary>"Keyboard" for "&lt;Keyboard&gt;/space".</summary>
        internal static string LayoutOf(string path)
        {
            int end = path.IndexOf('>');
            return path.StartsWith("<") && end > 0 ? path.Substring(1, end - 1) : "";
        }

        /// <summary>"space" for "&lt;Keyboard&gt;/space", "dpad/up" for "&lt;Gamepad&gt;/dpad/up".</summary>
        internal static string ControlOf(string path)
        {
            return path.Substring(path.IndexOf('/') + 1);
        }
    }
}
