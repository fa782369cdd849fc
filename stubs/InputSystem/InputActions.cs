// Stand-in for the engine's Input System package (UnityEngine.InputSystem): actions, action maps and
// action assets built from the asset JSON, with their callbacks, values, bindings and binding
// overrides (saved and loaded as JSON). The device that drives them is in InputSystem.cs.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        internal string path;
        internal string overridePath;

        /// <summary>
        /// An override that is an empty string falls back to the original path in this stub, while
        /// in the engine only a null override does; there an empty override leaves the binding with
        /// no path, which disables it.
        /// </summary>
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
    }

    public class InputAction
    {
        /// <summary>What a callback receives; the game's callbacks read nothing from it.</summary>
        public struct CallbackContext
        {
        }

        internal readonly InputActionMap m_Map;
        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private readonly bool m_IsButton;
        private Vector2 m_Value;
        private bool m_Actuated;

        internal InputAction(InputActionMap map, string name, string type)
        {
            m_Map = map;
            this.name = name;
            m_IsButton = type == "Button";
        }

        public string name { get; }
        public bool enabled { get; private set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled)
                return;
            enabled = true;
            InputSystem.s_EnabledActions.Add(this);
        }

        /// <summary>Disabling an action in progress cancels it, as the engine does.</summary>
        public void Disable()
        {
            if (!enabled)
                return;
            enabled = false;
            InputSystem.s_EnabledActions.Remove(this);
            m_Value = default;
            if (m_Actuated)
            {
                m_Actuated = false;
                Raise(canceled);
            }
        }

        /// <summary>The current value: a Vector2 for a stick, the x part as a float for a button or an axis.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2))
                return (TValue)(object)m_Value;
            if (typeof(TValue) == typeof(float))
                return (TValue)(object)m_Value.x;
            throw new InvalidOperationException("Cannot read value of type '" + typeof(TValue).Name + "' from action '" + name + "'");
        }

        public bool IsPressed()
        {
            // Any nonzero value counts as pressed here, while the engine's IsPressed compares the
            // actuation with the press point (0.5 by default), so a light analog push that reads
            // true here can read false there.
            return m_Actuated;
        }

        public string GetBindingDisplayString(int bindingIndex, out string deviceLayoutName, out string controlPath)
        {
            string path = m_Bindings[bindingIndex].effectivePath;
            deviceLayoutName = InputSystem.LayoutOf(path);
            controlPath = InputSystem.ControlOf(path);
            return DisplayName(controlPath.Substring(controlPath.LastIndexOf('/') + 1));
        }

        /// <summary>Rebinds one binding (what the rebinding UI does when the player picks a new key).</summary>
        public void ApplyBindingOverride(int bindingIndex, string path)
        {
            InputBinding binding = m_Bindings[bindingIndex];
            binding.overridePath = path;
            m_Bindings[bindingIndex] = binding;
        }

        internal void RemoveAllBindingOverrides()
        {
            for (int i = 0; i < m_Bindings.Count; i++)
                ApplyBindingOverride(i, null);
        }

        /// <summary>"action", "map.action" or "map/action", ignoring case.</summary>
        internal bool Matches(string actionName)
        {
            int split = actionName.IndexOfAny(new[] { '.', '/' });
            if (split < 0)
                return string.Equals(name, actionName, StringComparison.OrdinalIgnoreCase);
            return string.Equals(m_Map.m_Name, actionName.Substring(0, split), StringComparison.OrdinalIgnoreCase)
                && string.Equals(name, actionName.Substring(split + 1), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The device moves the action's control to a value: a button starts and performs when pressed,
        /// a value action performs again on every change, and both cancel when back at zero.
        /// </summary>
        internal void Actuate(Vector2 value)
        {
            if (!enabled)
                return;
            bool actuated = value.x != 0f || value.y != 0f;
            m_Value = value;
            if (actuated && !m_Actuated)
            {
                m_Actuated = true;
                Raise(started);
                if (enabled && m_Actuated)
                    Raise(performed);
            }
            else if (actuated)
            {
                if (!m_IsButton)
                    Raise(performed);
            }
            else if (m_Actuated)
            {
                m_Actuated = false;
                Raise(canceled);
            }
        }

        /// <summary>An exception in a callback is logged and the other callbacks still run, as in the engine.</summary>
        private static void Raise(Action<CallbackContext> callbacks)
        {
            if (callbacks == null)
                return;
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try
                {
                    callback(new CallbackContext());
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>The short display name of a control: "space" is "Space", "escape" "Esc", "numpad1" "Num 1".</summary>
        private static string DisplayName(string control)
        {
            switch (control)
            {
                case "escape": return "Esc";
                case "upArrow": return "Up";
                case "downArrow": return "Down";
                case "leftArrow": return "Left";
                case "rightArrow": return "Right";
                case "leftButton": return "LMB";
                case "rightButton": return "RMB";
                case "middleButton": return "MMB";
            }
            if (control.StartsWith("numpad") && control.Length > 6)
                return "Num " + DisplayName(control.Substring(6));
            var text = new System.Text.StringBuilder();
            foreach (char c in control)
            {
                if (text.Length == 0)
                    text.Append(char.ToUpperInvariant(c));
                else if (char.IsUpper(c))
                    text.Append(' ').Append(c);
                else
                    text.Append(c);
            }
            return text.ToString();
        }
    }

    public class InputActionMap
    {
        internal readonly string m_Name;
        internal readonly List<InputAction> m_Actions = new List<InputAction>();

        internal InputActionMap(string name)
        {
            m_Name = name;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Matches by name only, ignoring case; the engine also accepts the action's id here,
            // which this stub does not keep.
            InputAction action = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
                throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + m_Name + "'");
            return action;
        }

        public void Enable()
        {
            foreach (InputAction action in m_Actions)
                action.Enable();
        }

        public void Disable()
        {
            foreach (InputAction action in m_Actions)
                action.Disable();
        }
    }

    public class InputActionAsset
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        /// <summary>
        /// Builds the maps, actions and bindings from the asset JSON:
        /// { "maps": [ { "name", "actions": [ { "name", "type" } ], "bindings": [ { "path", "action" } ] } ] }.
        /// </summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using JsonDocument document = JsonDocument.Parse(json);
            // Reads only map names, action names and types, and binding paths and actions; the
            // engine also reads ids, composites, interactions, processors, groups and control
            // schemes from the asset JSON, which this stub ignores.
            foreach (JsonElement mapJson in document.RootElement.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap(mapJson.GetProperty("name").GetString());
                foreach (JsonElement actionJson in mapJson.GetProperty("actions").EnumerateArray())
                    map.m_Actions.Add(new InputAction(map, actionJson.GetProperty("name").GetString(), actionJson.GetProperty("type").GetString()));
                foreach (JsonElement bindingJson in mapJson.GetProperty("bindings").EnumerateArray())
                {
                    InputAction action = map.FindAction(bindingJson.GetProperty("action").GetString(), true);
                    action.m_Bindings.Add(new InputBinding { path = bindingJson.GetProperty("path").GetString() });
                }
                asset.m_Maps.Add(map);
            }
            return asset;
        }

        public InputAction this[string actionNameOrId]
        {
            get
            {
                InputAction action = FindAction(actionNameOrId);
                if (action == null)
                    throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "'");
                return action;
            }
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            // As with FindAction, only names are matched; a map id, which the engine accepts,
            // gives null here.
            InputActionMap map = m_Maps.Find(m => string.Equals(m.m_Name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
                throw new ArgumentException("No action map '" + nameOrId + "' in asset");
            return map;
        }

        /// <summary>"action" (first map that has it) or "map/action".</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction action = null;
            foreach (InputActionMap map in m_Maps)
            {
                action = map.m_Actions.Find(a => a.Matches(actionNameOrId));
                if (action != null)
                    break;
            }
            if (action == null && throwIfNotFound)
                throw new ArgumentException("No action '" + actionNameOrId + "' in asset");
            return action;
        }

        public void Enable()
        {
            foreach (InputActionMap map in m_Maps)
                map.Enable();
        }

        public void Disable()
        {
            foreach (InputActionMap map in m_Maps)
                map.Disable();
        }

        /// <summary>{ "bindings": [ { "action": "map/action", "index": n, "path": "&lt;Keyboard&gt;/k" } ] } for every overridden binding.</summary>
        public string SaveBindingOverridesAsJson()
        {
            // Each entry names a binding by its index in the action instead of by binding id as
            // the engine's format does, and carries no interactions or processors, so overrides
            // saved by the engine and by this stub cannot be loaded by the other.
            var list = new JsonArray();
            foreach (InputActionMap map in m_Maps)
                foreach (InputAction action in map.m_Actions)
                    for (int i = 0; i < action.m_Bindings.Count; i++)
                        if (!string.IsNullOrEmpty(action.m_Bindings[i].overridePath))
                            list.Add(new JsonObject { ["action"] = map.m_Name + "/" + action.name, ["index"] = i, ["path"] = action.m_Bindings[i].overridePath });
            return new JsonObject { ["bindings"] = list }.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        /// <summary>An empty or null string only removes the existing overrides.</summary>
        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            if (removeExisting)
                foreach (InputActionMap map in m_Maps)
                    foreach (InputAction action in map.m_Actions)
                        action.RemoveAllBindingOverrides();
            if (string.IsNullOrEmpty(json))
                return;
            foreach (JsonNode entry in JsonNode.Parse(json)["bindings"].AsArray())
            {
                InputAction action = FindAction((string)entry["action"]);
                int index = (int)entry["index"];
                if (action != null && index < action.m_Bindings.Count)
                    action.ApplyBindingOverride(index, (string)entry["path"]);
            }
        }
    }
}
