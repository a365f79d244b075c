/*
 * On Awake, fetches the global AudioService and calls GetOrCreate once for each assigned
 * implementation, passing only the asset's name.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class PreloadAudioImplementations : MonoBehaviour
    {
        [SerializeField]
        private AudioImpl[] audioImplementations;

        protected void Awake()
        {
            AudioService audioService = GlobalServiceLocator.Instance.Get<AudioService>();

            foreach (AudioImpl audioImplementation in audioImplementations)
            {
                audioService.GetOrCreate(audioImplementation.name);
            }
        }
    }
}
