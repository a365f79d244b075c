/*
 * A serialized asset that wraps one audio configuration and exposes it read-only at runtime.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class AudioAsset : ScriptableObject
    {
        [SerializeField]
        private AudioConfiguration audioConfiguration;

        public AudioConfiguration AudioConfiguration => audioConfiguration;

        #region Design Time Only
        public void SetClips(AudioClip[] clips)
        {
            // Replaces the whole configuration, so every setting other than the clips goes back to
            // the values of a fresh instance.
            this.audioConfiguration = new AudioConfiguration();
            this.audioConfiguration.Clips = clips;
        }
        #endregion
    }
}
