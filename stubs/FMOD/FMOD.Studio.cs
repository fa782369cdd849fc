// Stand-in for the FMOD Studio runtime (namespaces FMOD and FMOD.Studio): event instances are handles
// into a table that keeps their state (playing, paused, released, volume, pitch, parameters, timeline);
// nothing sounds. Each start is written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND,
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
    }

    /// <summary>
    /// A handle to an event instance, a struct as in the real API. The state lives in a table; a
    /// released instance leaves the table once it stops, and from then on the handle is no longer valid.
    /// </summary>
    public struct EventInstance
    {
        internal int handle;

        internal EventInstance(int handle)
        {
            this.handle = handle;
        }

        public bool isValid()
        {
            return EventTable.Get(handle) != null;
        }

        public RESULT start()
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.playing = true;
            s.startTime = Time.unscaledTime;
            s.pausedTime = 0f;
            Debug.Log("[sound] start " + s.path + (s.attached != null ? " on " + s.attached.name : ""));
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.playing = false;
            if (s.released) { EventTable.Remove(handle); }
            return RESULT.OK;
        }

        /// <summary>Marks the instance to be destroyed once it stops (at once if it is not playing).</summary>
        public RESULT release()
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.released = true;
            if (!s.playing) { EventTable.Remove(handle); }
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }
            if (s.paused == paused) { return RESULT.OK; }

            if (paused) { s.pausedAt = Time.unscaledTime; }
            else { s.pausedTime += Time.unscaledTime - s.pausedAt; }
            s.paused = paused;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.volume = volume;
            return RESULT.OK;
        }

        public RESULT setPitch(float pitch)
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.pitch = pitch;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            s.parameters[name] = value;
            return RESULT.OK;
        }

        /// <summary>A parameter that was never set is not found and reads 0.</summary>
        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            if (!s.parameters.TryGetValue(name, out value)) { return RESULT.ERR_EVENT_NOTFOUND; }
            return RESULT.OK;
        }

        /// <summary>Milliseconds played since start, on unscaled time, not counting paused time.</summary>
        public RESULT getTimelinePosition(out int position)
        {
            position = 0;
            EventTable.State s = EventTable.Get(handle);
            if (s == null) { return RESULT.ERR_INVALID_HANDLE; }

            if (s.playing)
            {
                float end = s.paused ? s.pausedAt : Time.unscaledTime;
                position = Mathf.Max(0, (int)((end - s.startTime - s.pausedTime) * 1000f));
            }
            return RESULT.OK;
        }
    }

    /// <summary>The Studio system: holds the global parameters.</summary>
    public class System
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            parameters[name] = value;
            return RESULT.OK;
        }
    }

    /// <summary>The table of live event instances behind the EventInstance handles.</summary>
    internal static class EventTable
    {
        internal class State
        {
            public string path;
            public Transform attached;
            public bool playing, paused, released;
            public float volume = 1f, pitch = 1f;
            public float startTime, pausedAt, pausedTime;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        private static readonly Dictionary<int, State> states = new Dictionary<int, State>();
        private static int nextHandle = 1;

        internal static EventInstance Create(string path)
        {
            int handle = nextHandle++;
            states[handle] = new State { path = path };
            return new EventInstance(handle);
        }

        internal static State Get(int handle)
        {
            State s;
            return states.TryGetValue(handle, out s) ? s : null;
        }

        internal static void Remove(int handle)
        {
            states.Remove(handle);
        }
    }
}
