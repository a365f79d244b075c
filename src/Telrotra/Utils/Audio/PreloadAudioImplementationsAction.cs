/*
 * A state action that requests audio implementations by name when its dependencies are injected,
 * not when its state starts. Each entry is an asset GUID that is loaded first, and each must
 * resolve to an AudioImpl, since only its name is passed to GetOrCreate.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Audio
{
    public class PreloadAudioImplementationsAction : StateAction
    {
        [SerializeField]
        [GuidResource(typeof(AudioImpl))]
        private string[] audioImplementations;

        public void InjectDependencies(AudioService audioService)
        {
            for (int i = 0; i < audioImplementations.Length; i++)
            {
                AudioImpl implementation = audioImplementations[i].LoadGUID<AudioImpl>();
                audioService.GetOrCreate(implementation.name);
            }
        }
    }
}
