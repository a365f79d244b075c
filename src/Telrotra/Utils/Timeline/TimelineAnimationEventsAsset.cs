/*
 * Clip asset for a Timeline track that keeps a float, an int, a string and an object reference,
 * each edited in the inspector. CreatePlayable creates a TimelineAnimationEventsPlayableBehaviour
 * and passes it the asset itself. The behaviour then reads the values through the read-only
 * properties, not through copies made at creation.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineAnimationEventsAsset : PlayableAsset
    {
        [SerializeField]
        private float floatParameter;
        [SerializeField]
        private int intParameter;
        /// <summary>
        /// Starts as an empty string rather than null, so a freshly created clip already has a
        /// usable string value.
        /// </summary>
        [SerializeField]
        private string stringParameter = "";
        [SerializeField]
        private UnityEngine.Object objectParameter;

        public float FloatParameter { get { return floatParameter; } }
        public int IntParameter { get { return intParameter; } }
        public string StringParameter { get { return stringParameter; } }
        public UnityEngine.Object ObjectParameter { get { return objectParameter; } }

        public override UnityEngine.Playables.Playable CreatePlayable(UnityEngine.Playables.PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineAnimationEventsPlayableBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(this);
            return playable;
        }
    }
}
