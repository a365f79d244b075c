/*
 * State action that sets one mixer macro's weight, limited to 0 to 1 in the inspector, through an
 * injected macro service when its state starts.
 */
using System;
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Audio
{
    public class SetAudioMixerMacroWeight : StateAction
    {
        [SerializeField] private string macroID = default;
        [SerializeField, Range(0, 1)] private float weight = 0f;

        private AudioMixerMacroService audioMixerMacroService = default;
        
        /// <summary>
        /// Must be called before the state starts, because OnStateStarting uses the service without
        /// a null check.
        /// </summary>
        public void InjectDependencies(AudioMixerMacroService audioMixerMacroService)
        {
            this.audioMixerMacroService = audioMixerMacroService;
        }

        protected override void OnStateStarting(Action onCompleteCallback)
        {
            audioMixerMacroService.SetMacroWeight(macroID, weight);
            base.OnStateStarting(onCompleteCallback);
        }
    }
}
