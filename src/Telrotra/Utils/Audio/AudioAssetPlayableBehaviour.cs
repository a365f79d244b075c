using System;
using UnityEngine;
using UnityEngine.Playables;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Plays its audio asset once each time its timeline clip starts, on a channel pool shared by
    /// all timeline audio clips.
    /// </summary>
    [Serializable]
    public class AudioAssetPlayableBehaviour : PlayableBehaviour
    {
        private const int TIMELINE_CHANNELS = 8;

        private static ChanneledAudio timelineChannels;

        private AudioAsset asset;

        public void Initialize(AudioAsset asset)
        {
            this.asset = asset;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Editor preview stays silent.
            if (!Application.isPlaying || asset == null)
            {
                return;
            }

            // When every channel is busy the oldest sound gives way.
            Channels.TryPlay(new PlayCommand(asset), true);
        }

        private static ChanneledAudio Channels
        {
            get
            {
                if (timelineChannels == null)
                {
                    timelineChannels = ChanneledAudio.CreatePersistent("[Audio] Timeline", TIMELINE_CHANNELS);
                }
                return timelineChannels;
            }
        }
    }
}
