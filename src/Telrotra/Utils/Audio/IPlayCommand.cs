using UnityEngine;
using UnityEngine.Audio;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Everything an audio player needs to start one sound. FollowTransform, when set, is the
    /// object the sound moves with.
    /// </summary>
    public interface IPlayCommand
    {
        AudioClip Clip { get; set; }
        AudioMixerGroup AudioMixerGroup { get; set; }
        bool Loop { get; set; }
        float Volume { get; set; }
        float Pitch { get; set; }
        float DopplerLevel { get; set; }
        Transform FollowTransform { get; set; }
        DAHDSR VolumeEnvelope { get; set; }
    }
}
