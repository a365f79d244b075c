using System;
using UnityEngine;
using UnityEngine.Playables;

namespace Telrotra.Utils.Timeline
{
    /// <summary>
    /// Sets the game's time scale to the clip's value when the clip starts playing.
    /// </summary>
    [Serializable]
    public class TimelineTimescalePlayableBehaviour : PlayableBehaviour
    {
        private TimelineTimescaleAsset asset;

        public void Initialize(TimelineTimescaleAsset asset)
        {
            this.asset = asset;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Editor preview leaves the time scale alone.
            if (!Application.isPlaying)
            {
                return;
            }

            Time.timeScale = asset.TimeScale;
        }
    }
}
