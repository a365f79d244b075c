/*
 * Clip asset that keeps a start colour, an end colour and a flag for also fading the UI, all set
 * in the inspector. CreatePlayable creates a TimelineCameraFadePlayableBehaviour and passes these
 * three values to it.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineCameraFadeAsset : PlayableAsset
    {
        [SerializeField]
        private Color fromColor;
        [SerializeField]
        private Color toColor;
        [SerializeField]
        private bool alsoFadeUI;

        public override UnityEngine.Playables.Playable CreatePlayable(UnityEngine.Playables.PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineCameraFadePlayableBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(fromColor, toColor, alsoFadeUI);
            return playable;
        }
    }
}
