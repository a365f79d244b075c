/*
 * Claims the audio listener for this object's transform through AudioListenerService while the
 * component is enabled and releases it on disable; Awake fetches the service before OnEnable runs.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Audio
{
    public class ClaimAudioListener : UnityEngine.MonoBehaviour
    {
        private AudioListenerService audioListenerService;

        protected void Awake()
        {
            audioListenerService = GlobalServiceLocator.Instance.Get<AudioListenerService>();
        }

        protected void OnEnable()
        {
            audioListenerService.ClaimListener(transform);
        }

        protected void OnDisable()
        {
            audioListenerService.ReleaseListener(transform);
        }
    }
}
