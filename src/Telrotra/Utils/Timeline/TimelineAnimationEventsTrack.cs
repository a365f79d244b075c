/*
 * Track type with no members of its own; its attributes set its editor colour and accept only
 * TimelineAnimationEventsAsset clips.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    [TrackColor(0.31f, 1f, 0.55f)]
    [TrackClipType(typeof(TimelineAnimationEventsAsset))]
    public class TimelineAnimationEventsTrack : TrackAsset
    {
        
    }
}
