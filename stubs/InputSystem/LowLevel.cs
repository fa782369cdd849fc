// Stand-in for the engine's Input System package, UnityEngine.InputSystem.LowLevel: the input events
// that InputSystem.onEvent hands out. The game's files also import the .Layouts and .Controls
// namespaces but use nothing from them; the internal markers below only make those namespaces exist.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.LowLevel
{
    public struct StateEvent
    {
        public const int Type = 0x53544154; // 'STAT'
    }

    public struct InputEventPtr
    {
        private readonly InputDevice m_Device;
        private readonly InputControl m_Control;
        private readonly float m_Change;

        internal InputEventPtr(int type, InputDevice device, InputControl control, float change)
        {
            this.type = type;
            m_Device = device;
            m_Control = control;
            m_Change = change;
        }

        public int type { get; }

        /// <summary>The control the event moved, if it is on that device and moved by more than the threshold.</summary>
        public IEnumerable<InputControl> EnumerateChangedControls(InputDevice device = null, float magnitudeThreshold = 0f)
        {
            if (m_Control != null && (device == null || device == m_Device) && m_Change > magnitudeThreshold)
                return new[] { m_Control };
            return Array.Empty<InputControl>();
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.InputSystem.Controls
{
    internal static class NamespaceMarker
    {
    }
}
