using Telrotra.Utils.Logging;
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
        public const string MASTER_VOLUME_PARAMETER = "MasterVolume";
        /// <summary>
        /// What the mixer takes as silence.
        /// </summary>
        public const float SILENT_DECIBELS = -80f;

        private float masterVolume = 1f;

        public AudioMixer MainMixer { get; }

        public float MasterVolume
        {
            get => masterVolume;
            set
            {
                masterVolume = Mathf.Clamp01(value);
                SetVolume(MASTER_VOLUME_PARAMETER, masterVolume);
            }
        }

        public AudioMixerService(AudioMixer mainMixer)
        {
            MainMixer = mainMixer;
            if (mainMixer == null)
            {
                LogUtil.Error("[Audio]", this, "No main audio mixer was given; volumes and snapshots cannot be set.");
            }
        }

        /// <summary>
        /// Sets an exposed volume parameter of the main mixer from a linear volume (0..1).
        /// </summary>
        public bool SetVolume(string exposedParameter, float linearVolume)
        {
            if (MainMixer == null || !MainMixer.SetFloat(exposedParameter, LinearToDecibels(linearVolume)))
            {
                LogUtil.Error("[Audio]", this, "The main mixer does not expose the parameter " + exposedParameter);
                return false;
            }
            return true;
        }

        public static float LinearToDecibels(float linearVolume)
        {
            linearVolume = Mathf.Clamp01(linearVolume);
            return linearVolume <= 0.0001f ? SILENT_DECIBELS : Mathf.Max(SILENT_DECIBELS, 20f * Mathf.Log10(linearVolume));
        }
    }
}
