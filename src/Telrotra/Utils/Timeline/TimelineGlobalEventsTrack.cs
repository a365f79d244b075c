/*
 * Track type with no members; its attributes set its editor colour and accept only
 * TimelineGlobalEventsAsset clips.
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
    [TrackClipType(typeof(TimelineGlobalEventsAsset))]
    public class TimelineGlobalEventsTrack : TrackAsset
    {
        
    }
}
