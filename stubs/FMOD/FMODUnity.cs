// Stand-in for the FMOD for Unity integration (FMODUnity): event references by path and the
// RuntimeManager that creates instances and plays one-shots; nothing sounds, one-shots are logged.
using System;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Names an event by its path, e.g. "event:/Music/Level1". Unset means null.</summary>
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull
        {
            get { return string.IsNullOrEmpty(Path); }
        }
    }

    public static class RuntimeManager
    {
        private static readonly FMOD.Studio.System studioSystem = new FMOD.Studio.System();

        public static FMOD.Studio.System StudioSystem
        {
            get { return studioSystem; }
        }

        /// <summary>An unset reference gives an invalid instance and a warning in the log.</summary>
        public static EventInstance CreateInstance(EventReference eventReference)
        {
            if (eventReference.IsNull)
            {
                Debug.LogWarning("[sound] CreateInstance: event reference is not set");
                return new EventInstance();
            }
            return EventTable.Create(eventReference.Path);
        }

        /// <summary>Follows the transform: the attachment is kept and named in the start line of the log.</summary>
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform)
        {
            EventTable.State s = EventTable.Get(instance.handle);
            if (s != null) { s.attached = transform; }
        }

        /// <summary>A one-shot plays to its end by itself, so it is only logged and not kept.</summary>
        public static void PlayOneShot(EventReference eventReference, Vector3 position, float volume)
        {
            if (eventReference.IsNull)
            {
                Debug.LogWarning("[sound] PlayOneShot: event reference is not set");
                return;
            }
            Debug.Log("[sound] one-shot " + eventReference.Path + " at " + position + " volume " + volume.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
