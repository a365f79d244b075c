using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Audio;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Holds the game's main mixer. MasterVolume is a linear volume (0 silent, 1 full) written to
    /// the mixer's exposed "MasterVolume" parameter in decibels.
    /// </summary>
    public class AudioMixerService : IService
    {
        private const string MASTER_VOLUME_PARAMETER = "MasterVolume";
        /// <summary>
        /// What the mixer takes as silence.
        /// </summary>
        private const float SILENT_DECIBELS = -80f;

        private float masterVolume = 1f;

        public AudioMixer MainMixer { get; }

        public float MasterVolume
        {
            get => masterVolume;
            set
            {
                masterVolume = value;
                float decibels = value > 0f ? Mathf.Max(SILENT_DECIBELS, 20f * Mathf.Log10(value)) : SILENT_DECIBELS;
                MainMixer.SetFloat(MASTER_VOLUME_PARAMETER, decibels);
            }
        }

        public AudioMixerService(AudioMixer mainMixer)
        {
            MainMixer = mainMixer;
        }
    }
}
