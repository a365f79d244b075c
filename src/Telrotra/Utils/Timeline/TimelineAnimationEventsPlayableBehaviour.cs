using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Timeline
{
    /// <summary>
    /// Raises the clip's values as an animation event on GlobalEvents when the clip starts, as
    /// an AnimationEventWrapper with no animator, so listeners of animation events can be driven
    /// from a timeline as well as from an animation clip.
    /// </summary>
    [Serializable]
    public class TimelineAnimationEventsPlayableBehaviour : PlayableBehaviour
    {
        private TimelineAnimationEventsAsset asset;

        public void Initialize(TimelineAnimationEventsAsset asset)
        {
            this.asset = asset;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Editor preview raises nothing.
            if (!Application.isPlaying)
            {
                return;
            }

            AnimationEvent evt = new AnimationEvent
            {
                floatParameter = asset.FloatParameter,
                intParameter = asset.IntParameter,
                stringParameter = asset.StringParameter
            };
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new AnimationEventWrapper(evt, null));
        }
    }
}
