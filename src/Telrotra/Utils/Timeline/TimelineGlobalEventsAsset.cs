/*
 * Clip asset holding one serialized string that identifies a global event type. CreatePlayable
 * gives that string to a new TimelineGlobalEventsPlayableBehaviour.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineGlobalEventsAsset : PlayableAsset
    {
        /// <summary>
        /// Stored as an identifier string, not as a Type; the TypeFilter limits inspector choices
        /// to IEvent types, and the behaviour resolves the string through GuidDatabaseManager.
        /// </summary>
        [SerializeField, TypeFilter(typeof(IEvent))]
        private string globalEvent;

        public override UnityEngine.Playables.Playable CreatePlayable(UnityEngine.Playables.PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineGlobalEventsPlayableBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(globalEvent);
            return playable;
        }
    }
}
