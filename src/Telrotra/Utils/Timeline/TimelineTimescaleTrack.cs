/*
 * Track with no members that accepts only TimelineTimescaleAsset clips and has its own editor
 * colour.
 */
using UnityEngine.Timeline;
using Telrotra.Utils.Services;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [TrackColor(1f, 0.2f, 0.1f)]
    [TrackClipType(typeof(TimelineTimescaleAsset))]
    public class TimelineTimescaleTrack : TrackAsset
    {
        
    }
}
