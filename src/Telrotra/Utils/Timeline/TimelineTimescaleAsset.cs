/*
 * Clip asset with one serialized time scale, 1 by default. CreatePlayable creates a
 * TimelineTimescalePlayableBehaviour and passes it the asset itself, so the behaviour reads the
 * value through TimeScale.
 */
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    public class TimelineTimescaleAsset : PlayableAsset
    {
        [SerializeField]
        private float timeScale = 1f;

        public float TimeScale { get { return timeScale; } }

        public override UnityEngine.Playables.Playable CreatePlayable(UnityEngine.Playables.PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineTimescalePlayableBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(this);
            return playable;
        }
    }
}
