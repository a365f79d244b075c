/*
 * Names the music track and the stinger for one musical cue, each as an audio action tag chosen in
 * the inspector.
 */
using System;
using Turtles;
using Telrotra.Utils.Services;
using Telrotra.Utils.Attributes;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    [Serializable]
    public class MusicAsset : ScriptableObject
    {
        /// <summary>
        /// Marker meaning "no track": HasMusic and HasStinger are false only for this exact string.
        /// </summary>
        private const string NO_AUDIO = "NONE";

        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string music;
        public string Music => music;

        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string stinger; 
        public string Stinger => stinger;
        
        public bool HasMusic => music != NO_AUDIO;
        public bool HasStinger => stinger != NO_AUDIO;
    }
}
