/*
 * Track with no members; its attributes accept only TimelineAnimatorControllerAsset clips and bind
 * the track to an Animator, which reaches the behaviour as playerData.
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
    [TrackClipType(typeof(TimelineAnimatorControllerAsset))]
    [TrackBindingType(typeof(Animator))]
    public class TimelineAnimatorControllerTrack : TrackAsset
    {

    }
}
