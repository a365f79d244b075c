// Stand-in of the Unity engine (UnityEngine.Audio): mixers keep their exposed parameters and snapshots; nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace UnityEngine.Audio
{
    /// <summary>
    /// Snapshots are known by name. A mixer loaded from Resources may name them ("snapshots") and list its exposed
    /// parameters ("exposedParameters"); without that list every parameter name is accepted.
    /// </summary>
    public class AudioMixer : Object
    {
        [SerializeField, FormerlySerializedAs("snapshots")] string[] m_Snapshots = { "Snapshot" };
        [SerializeField, FormerlySerializedAs("exposedParameters")] string[] m_Exposed = Array.Empty<string>();
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> snapshotObjects = new Dictionary<string, AudioMixerSnapshot>();

        internal AudioMixerSnapshot currentSnapshot { get; set; }

        bool Exposed(string name) => m_Exposed.Length == 0 || m_Exposed.Contains(name);

        public bool SetFloat(string name, float value)
        {
            if (!Exposed(name)) return false;
            values[name] = value;
            return true;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!m_Snapshots.Contains(name)) return null;
            if (!snapshotObjects.TryGetValue(name, out AudioMixerSnapshot s))
                snapshotObjects[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixer audioMixer;
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }
}
