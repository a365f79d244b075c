/*
 * Timeline track type, drawn yellow, whose clips are only PlayAudioTrackPlayableAsset.
 */
using UnityEngine.Playables;
using UnityEngine.Timeline;


namespace Telrotra.Utils.Audio
{
    [TrackColor(1, 1, 0.082f)]
    [TrackClipType(typeof(PlayAudioTrackPlayableAsset))]
    public class PlayAudioTrackTrack : TrackAsset
    {
    }
}
