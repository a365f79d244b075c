using System.Collections.Generic;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Mixer macros: each macro is a parameter the main mixer exposes under the macro's id, which
    /// the mixer maps onto its effects. A weight runs from 0 (macro off) to 1 (full).
    /// </summary>
    public class AudioMixerMacroService : IService
    {
        private readonly AudioMixerService audioMixerService;
        private readonly Dictionary<string, float> weights = new Dictionary<string, float>();

        public AudioMixerMacroService(AudioMixerService audioMixerService)
        {
            this.audioMixerService = audioMixerService;
        }

        public void SetMacroWeight(string macroID, float weight)
        {
            weight = Mathf.Clamp01(weight);
            if (audioMixerService.MainMixer == null || !audioMixerService.MainMixer.SetFloat(macroID, weight))
            {
                LogUtil.Error("[Audio]", this, "The main mixer does not expose the macro " + macroID);
                return;
            }
            weights[macroID] = weight;
        }

        /// <summary>
        /// The weight last set for the macro; 0 for one never set.
        /// </summary>
        public float GetMacroWeight(string macroID)
        {
            return weights.TryGetValue(macroID, out float weight) ? weight : 0f;
        }
    }
}
