/*
 * A read-only view of an AudioPlayer that forwards each query, so IsPlaying and AudioLength
 * reflect the player at the moment they are read.
 */
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class AudioPlayerInformation
    {
        private AudioPlayer AudioPlayer { get; }
        
        public bool IsPlaying => AudioPlayer.IsPlaying;
        public float AudioLength => AudioPlayer.Length;

        public AudioPlayerInformation(AudioPlayer audioPlayer)
        {
            this.AudioPlayer = audioPlayer;
        }
    }
}
