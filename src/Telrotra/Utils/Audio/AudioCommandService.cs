/*
 * Builds play and stop commands from an AudioConfiguration and uses a shared AudioCommandService
 * to choose which clip to play. GetRandomClip picks uniformly among the configured clips. When
 * PreventRepetition is set, it remembers the last index for each configuration so that the same
 * clip is not chosen twice in a row. PlayCommand copies the other playback settings, and
 * StopCommand keeps only the volume envelope.
 */
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Telrotra.Utils.Audio
{    
    public class AudioCommandService : IService
    {
        /// <summary>
        /// Maps each configuration to the index in its Clips of the clip last returned; this is
        /// written only when PreventRepetition applies.
        /// </summary>
        private Dictionary<AudioConfiguration, int> lastRequestedClips = new Dictionary<AudioConfiguration, int>();

        public AudioClip GetRandomClip(AudioConfiguration audioConfiguration)
        {
            // An empty clip list yields null, and a single clip is returned directly without
            // touching the repetition record.
            if (audioConfiguration.Clips.Length == 0)
            {
                return null;
            }
            
            if (audioConfiguration.Clips.Length == 1)
            {
                return audioConfiguration.Clips[0];
            }

            if (audioConfiguration.PreventRepetition)
            {
                int lastRequestedIndex = GetLastRequestedIndex(audioConfiguration);
                List<AudioClip> clipPool = new List<AudioClip>(audioConfiguration.Clips);
                if (lastRequestedIndex != -1)
                {
                    // Example: with three clips and last index 1, the pool becomes clips 0 and 2.
                    // Random.Range(0, 2) gives 0 or 1 because its int upper bound is exclusive,
                    // and the stored index is mapped back to 0 or 2 in the full list.
                    clipPool.RemoveAt(lastRequestedIndex);
                }
                
                int index = Random.Range(0, clipPool.Count);
                lastRequestedClips.SetOrCreate(audioConfiguration, audioConfiguration.Clips.IndexOf(clipPool[index]));
                return clipPool[index];
            }
            else
            {
                int index = Random.Range(0, audioConfiguration.Clips.Length);
                return audioConfiguration.Clips[index];
            }
        }

        private int GetLastRequestedIndex(AudioConfiguration audioConfiguration)
        {
            if (!lastRequestedClips.TryGetValue(audioConfiguration, out int index))
            {
                index = -1;
            }

            return index;
        }
    }

    public class PlayCommand : IPlayCommand
    {
        public AudioClip Clip { get; set; }
        public UnityEngine.Audio.AudioMixerGroup AudioMixerGroup { get; set; }
        public bool Loop { get; set; }
        public float Volume { get; set; }
        public float Pitch { get; set; }
        public float DopplerLevel { get; set; }
        public Transform FollowTransform { get; set; }
        public DAHDSR VolumeEnvelope { get; set; }

        public PlayCommand() : this(new AudioConfiguration()) { }
        public PlayCommand(AudioAsset audioAsset) : this(audioAsset.AudioConfiguration) { }
        public PlayCommand(AudioConfiguration audioConfiguration)
        {
            // The service is resolved from the global locator, so AudioCommandService must be
            // registered before any PlayCommand is built; FollowTransform is not set here and
            // stays null.
            Clip = GlobalServiceLocator.Instance.Get<AudioCommandService>().GetRandomClip(audioConfiguration);
            AudioMixerGroup = audioConfiguration.AudioMixerGroup;
            Loop = audioConfiguration.Loop;
            Volume = audioConfiguration.Volume;
            Pitch = audioConfiguration.Pitch;
            DopplerLevel = audioConfiguration.DopplerLevel;
            VolumeEnvelope = audioConfiguration.VolumeEnvelope;
        }
    }

    public class StopCommand : IStopCommand
    {
        public DAHDSR VolumeEnvelope { get; set; }

        public StopCommand() : this(new AudioConfiguration()) { }
        public StopCommand(AudioAsset audioAsset) : this(audioAsset.AudioConfiguration) { }
        public StopCommand(AudioConfiguration audioConfiguration) : this(audioConfiguration.VolumeEnvelope) { }
        public StopCommand(DAHDSR volumeEnvelope)
        {
            VolumeEnvelope = volumeEnvelope;
        }
    }
}
