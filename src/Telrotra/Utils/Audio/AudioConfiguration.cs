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

        public AudioClip[] Clips { get => clips; set => clips = value; }
        public bool PreventRepetition { get => preventRepetition; set => preventRepetition = value; }
        public AudioMixerGroup AudioMixerGroup => audioMixerGroup;
        public bool Loop => loop;
        public float Volume => volume;
        public float Pitch => pitch;
        public float DopplerLevel => dopplerLevel;
        public DAHDSR VolumeEnvelope => volumeEnvelope;
    }
}
