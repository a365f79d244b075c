// Stand-in of the Unity engine: audio. Nothing is heard: an AudioSource keeps its clip, volume and settings and a
// playing flag, which drops once a non-looping clip's length has passed in game time.
using System;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>Sound data is not kept: a clip is its name, length and format.</summary>
    public class AudioClip : Object
    {
        [SerializeField, FormerlySerializedAs("length")] float m_Length;
        [SerializeField, FormerlySerializedAs("frequency")] int m_Frequency = 44100;
        [SerializeField, FormerlySerializedAs("channels")] int m_Channels = 2;

        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Length = (float)lengthSamples / frequency, m_Channels = channels, m_Frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField, FormerlySerializedAs("clip")] AudioClip m_Clip;
        [SerializeField, FormerlySerializedAs("volume")] float m_Volume = 1f;
        [SerializeField, FormerlySerializedAs("pitch")] float m_Pitch = 1f;
        [SerializeField, FormerlySerializedAs("loop")] bool m_Loop;
        bool playing;
        bool paused;
        float startTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        /// <summary>Playing from Play until a non-looping clip's length has passed (scaled by pitch), or Stop.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || m_Clip == null) return false;
                if (m_Loop) return true;
                return (Time.time - startTime) * Math.Abs(m_Pitch) < m_Clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || m_Clip == null || m_Clip.length <= 0f) return 0f;
                float t = (Time.time - startTime) * Math.Abs(m_Pitch);
                return m_Loop ? t % m_Clip.length : Math.Min(t, m_Clip.length);
            }
            set => startTime = Time.time - value / Math.Max(Math.Abs(m_Pitch), 0.0001f);
        }

        public void Play()
        {
            if (m_Clip == null) return;
            playing = true;
            paused = false;
            startTime = Time.time;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }
}
