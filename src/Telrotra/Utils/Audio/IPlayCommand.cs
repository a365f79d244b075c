using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Everything an audio player needs to start one sound. FollowTransform, when set, is the
    /// object the sound moves with.
    /// </summary>
    public interface IPlayCommand
    {
        AudioClip Clip { get; }
        bool Loop { get; }
        float Volume { get; }
        float Pitch { get; }
        Transform FollowTransform { get; }
        DAHDSR VolumeEnvelope { get; }
    }
}
