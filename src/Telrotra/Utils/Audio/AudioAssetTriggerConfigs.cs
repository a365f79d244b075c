/*
 * Lets serialized trigger configurations and triggers announce through C# events that they fired,
 * passing on the configured AudioAsset where there is one.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class AudioAssetTriggerConfigs : MonoBehaviour
    {
        /// <summary>
        /// Starting with an empty handler keeps the delegate non-null, so raising it needs no null
        /// check even when nothing has subscribed.
        /// </summary>
        public event Action<AudioAsset> AudioAssetTriggerEvent = a => { };

        private void OnTriggerEvent(AudioAssetTriggerConfig config)
        {
            AudioAssetTriggerEvent(config.AudioAsset);
        }

        public abstract class AudioAssetTriggerConfig
        {
            [SerializeField] private AudioAsset audioAsset;
            public AudioAsset AudioAsset => audioAsset;

            /// <summary>
            /// Subscribers cannot remove the initial empty handler, so invoking this event never
            /// fails on null.
            /// </summary>
            public event Action<AudioAssetTriggerConfig> TriggerEvent = a => { };

            protected void InvokeTriggerEvent()
            {
                TriggerEvent(this);
            }

            protected void OnTriggerEvent()
            {
                TriggerEvent(this);
            }
        }
    }

    public abstract class AudioTrigger
    {
        public event Action TriggerEvent = () => { };

        public abstract void Init();

        protected void InvokeTriggerEvent()
        {
            TriggerEvent();
        }
    }
}
