// Stand-in of the Unity engine (UnityEngine.Audio): mixers keep their exposed parameters and snapshots; nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace UnityEngine.Audio
{
    /// <summary>
    /// Groups and snapshots are known by name. A mixer loaded from Resources may name them ("groups", "snapshots"),
    /// and list its exposed parameters ("exposedParameters"); without that list every name is accepted.
    /// </summary>
    public class AudioMixer : Object
    {
        [SerializeField, FormerlySerializedAs("groups")] string[] m_Groups = { "Master" };
        [SerializeField, FormerlySerializedAs("snapshots")] string[] m_Snapshots = { "Snapshot" };
        [SerializeField, FormerlySerializedAs("exposedParameters")] string[] m_Exposed = Array.Empty<string>();
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groupObjects = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> snapshotObjects = new Dictionary<string, AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        internal AudioMixerSnapshot currentSnapshot { get; set; }

        bool Exposed(string name) => m_Exposed.Length == 0 || m_Exposed.Contains(name);

        public bool SetFloat(string name, float value)
        {
            if (!Exposed(name)) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (!Exposed(name) || !values.TryGetValue(name, out value))
            {
                value = 0f;
                return Exposed(name);
            }
            return true;
        }

        public bool ClearFloat(string name) => values.Remove(name);

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
            => m_Groups.Where(g => string.IsNullOrEmpty(subPath) || g.Contains(subPath)).Select(Group).ToArray();

        AudioMixerGroup Group(string path)
        {
            if (!groupObjects.TryGetValue(path, out AudioMixerGroup g))
                groupObjects[path] = g = new AudioMixerGroup { name = path.Split('/').Last(), audioMixer = this };
            return g;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!m_Snapshots.Contains(name)) return null;
            if (!snapshotObjects.TryGetValue(name, out AudioMixerSnapshot s))
                snapshotObjects[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }

        /// <summary>The snapshot with the greatest weight becomes current; there is no blending to hear.</summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = -1;
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++)
                if (best < 0 || weights[i] > weights[best]) best = i;
            if (best >= 0) currentSnapshot = snapshots[best];
        }
    }

    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }
}
