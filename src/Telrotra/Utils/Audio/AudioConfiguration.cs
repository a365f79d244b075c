using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// How a sound plays: the clips one is drawn from, whether the same clip may come twice in a
    /// row, the mixer group it goes to, and its loop, volume, pitch, doppler and envelope.
    /// </summary>
    [Serializable]
    public class AudioConfiguration
    {
        [SerializeField] private AudioClip[] clips = new AudioClip[0];
        [SerializeField] private bool preventRepetition;
        [SerializeField] private AudioMixerGroup audioMixerGroup;
        [SerializeField] private bool loop;
        [SerializeField, Range(0, 1)] private float volume = 1f;
        [SerializeField] private float pitch = 1f;
        [SerializeField] private float dopplerLevel = 1f;
        [SerializeField] private DAHDSR volumeEnvelope = new DAHDSR();

        public AudioClip[] Clips
        {
            get => clips ?? (clips = new AudioClip[0]);
            set => clips = value ?? new AudioClip[0];
        }

        public bool PreventRepetition { get => preventRepetition; set => preventRepetition = value; }
        public AudioMixerGroup AudioMixerGroup { get => audioMixerGroup; set => audioMixerGroup = value; }
        public bool Loop { get => loop; set => loop = value; }
        public float Volume { get => volume; set => volume = value; }
        public float Pitch { get => pitch; set => pitch = value; }
        public float DopplerLevel { get => dopplerLevel; set => dopplerLevel = value; }

        public DAHDSR VolumeEnvelope
        {
            get => volumeEnvelope ?? (volumeEnvelope = new DAHDSR());
            set => volumeEnvelope = value ?? new DAHDSR();
        }
    }
}
