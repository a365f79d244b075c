/*
 * Asset that maps audio action paths to AudioAsset entries, with a 2D/3D flag and a default mixer
 * group that GenericAudioImplWrapper reads.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

namespace Turtles
{
    public class GenericAudioImpl : ScriptableObject
    {
        public enum AudioTypes
        {
            Audio2D,
            Audio3D
        }

        [SerializeField] private AudioTypes audioType;
        [SerializeField] private GameObject channelPrefab;
        [SerializeField] private AudioMixerGroup defaultAudioMixerGroup;

        /// <summary>
        /// Lets assets saved under the old field name AudioSets keep their data after the rename.
        /// </summary>
        [FormerlySerializedAs("AudioSets")]
        [SerializeField] private AudioSet[] audioSets;

        public AudioSet[] AudioSets => audioSets;
        public AudioTypes AudioType => audioType;
        public AudioMixerGroup DefaultAudioMixerGroup => defaultAudioMixerGroup;

        /// <summary>
        /// Linear scan in array order with an exact, case-sensitive string match; when actions are
        /// duplicated the first one wins, and a miss yields false and null.
        /// </summary>
        public bool TryGetAudioSet(string audioAction, out AudioSet audioSet)
        {
            foreach (var set in AudioSets)
            {
                if (set.AudioAction == audioAction)
                {
                    audioSet = set;
                    return true;
                }
            }

            audioSet = null;
            return false;
        }

        [System.Serializable]
        public class AudioSet
        {
            [ConstantTag(typeof(string), typeof(AudioActions))]
            [SerializeField] private string audioAction;

            [SerializeField] private AudioAsset audioAsset;

            public AudioAsset AudioAsset => audioAsset;

            public string AudioAction => audioAction;
        }
    }

}
