/*
 * Raises a global event when its clip starts playing in play mode. Initialize keeps the identifier
 * only in play mode. OnBehaviourPlay maps the identifier to types through GuidDatabaseManager and
 * creates an instance of the first type. It then casts that instance to IEvent and invokes it on
 * the GlobalEvents service from GlobalServiceLocator. The Clip setter labels the timeline clip
 * with that type's name.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using UnityEngine.Timeline;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Timeline;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineGlobalEventsPlayableBehaviour : PlayableBehaviour
    {
        private TimelineClip clip;
        public TimelineClip Clip
        {
            get
            {
                return clip;
            }
            set
            {
                clip = value;
                // Labels the clip with the first mapped type's name, or "Global Event <<NULL>>"
                // when the identifier is empty or maps to no type. Outside play mode Initialize
                // stores no identifier, so the label falls back to the null text.
                clip.displayName = string.IsNullOrEmpty(globalEventType) || GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType) == null || GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType).Length == 0 ? "Global Event <<NULL>>" : GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType)[0].Name;
            }
        }

        private string globalEventType;

        public void Initialize(string globalEventType)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            this.globalEventType = globalEventType;
        }

        public override void OnBehaviourPlay(UnityEngine.Playables.Playable playable, FrameData info)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            // Returns silently when the identifier is empty or resolves to no type. Otherwise the
            // first mapped type needs a public parameterless constructor and must implement
            // IEvent, or creating or casting the instance throws.
            if (string.IsNullOrEmpty(globalEventType) || GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType) == null || GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType).Length == 0 || !Application.isPlaying)
            {
                return;
            }
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke((IEvent)Activator.CreateInstance(GuidDatabaseManager.Instance.MapGUIDToTypes(globalEventType)[0]));
        }
    }
}
