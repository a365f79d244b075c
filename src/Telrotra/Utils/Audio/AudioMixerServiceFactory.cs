/*
 * Builds the AudioMixerService around the main AudioMixer loaded from Resources, without using the
 * injector.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;
using UnityEngine;
using UnityEngine.Audio;

namespace Telrotra.Utils.Audio
{
    public class AudioMixerServiceFactory : IServiceFactory<AudioMixerService>
    {
        public const string MAIN_MIXER_PATH = "Audio/Mixers/Main";

        public AudioMixerService Construct(IDependencyInjector serviceLocator)
        {
            // The path is relative to a Resources folder, and a missing asset loads as null.
            return new AudioMixerService(Resources.Load<AudioMixer>(MAIN_MIXER_PATH));
        }
    }
}
