/*
 * Timeline track type, drawn orange, that accepts only AudioAssetPlayableAsset clips.
 */
using UnityEngine.Timeline;

namespace Telrotra.Utils.Audio
{
    [TrackColor(1f, 0.384f, 0.082f)]
    [TrackClipType (typeof(AudioAssetPlayableAsset))]
    public class AudioAssetTrack : TrackAsset
    {
    }
}
