/*
 * Base asset for an audio implementation that drives a ChanneledAudio and carries an opaque
 * context object. Subclasses decide when they are ready for cleanup and may override the per-frame
 * Update.
 */
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public abstract class AudioImpl : ScriptableObject, IAudioImpl
    {
        [SerializeField]
        private int numChannels = 8;
        [SerializeField]
        private GameObject channelPrefab;

        public ChanneledAudio ChanneledAudio => channeledAudio;
        protected ChanneledAudio channeledAudio;
        protected object context;

        public abstract bool ReadyForCleanup { get; }

        public virtual void Init(ChanneledAudio channeledAudio, object context)
        {
            this.channeledAudio = channeledAudio;
            this.context = context;
            channeledAudio.Init(numChannels, channelPrefab);

            // Keeps the channel host alive across scene loads, so it outlives the scene that
            // created it.
            DontDestroyOnLoad(this.channeledAudio.gameObject);
        }

        public virtual void Update()
        {
        }

        public virtual void OnCleanup()
        {
            // Only the context is dropped; the channeled audio reference is kept.
            context = null;
        }
    }
}
