using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Mixer macros: each macro is a parameter the main mixer exposes under the macro's id, which
    /// the mixer maps onto its effects. A weight runs from 0 (macro off) to 1 (full).
    /// </summary>
    public class AudioMixerMacroService : IService
    {
        private readonly AudioMixerService audioMixerService;

        public AudioMixerMacroService(AudioMixerService audioMixerService)
        {
            this.audioMixerService = audioMixerService;
        }

        public void SetMacroWeight(string macroID, float weight)
        {
            if (!audioMixerService.MainMixer.SetFloat(macroID, weight))
            {
                LogUtil.Error("[Audio]", this, "The main mixer does not expose the macro " + macroID);
            }
        }
    }
}
