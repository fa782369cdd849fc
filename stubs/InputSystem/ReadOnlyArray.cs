// Stand-in for the engine's Input System package, UnityEngine.InputSystem.Utilities: the read-only
// array that InputAction.bindings and InputSystem.devices return.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    /// <summary>
    /// Unlike the package's ReadOnlyArray, this stub has no Count or indexer; it offers only
    /// enumeration and IndexOf.
    /// </summary>
    public struct ReadOnlyArray<TValue> : IEnumerable<TValue>
    {
        private readonly TValue[] m_Array;

        internal ReadOnlyArray(TValue[] array)
        {
            m_Array = array ?? Array.Empty<TValue>();
        }

        public int IndexOf(Predicate<TValue> predicate)
        {
            return Array.FindIndex(m_Array, predicate);
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return ((IEnumerable<TValue>)m_Array).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
