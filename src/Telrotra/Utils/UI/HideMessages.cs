/*
 * Hides a canvas group while the shared hide service has active requests, and shows it again half
 * a second after they are released. Start resolves both services, subscribes to them, and hides at
 * once if a hide is already active. OnDestroy unsubscribes and, if a delayed show is pending,
 * stops it and sets alpha back to 1. The component passes itself as the coroutine context, so
 * HasContext and StopContext act only on its own delayed show.
 */
using UnityEngine;
using System.Collections;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;

namespace Telrotra.Utils.UI
{
    public class HideMessages : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        private HideMessagesService hideService;

        private CoroutineService coroutineService;

        protected void Start()
        {
            // Replaces the serialized field with the CanvasGroup found on this object.
            this.canvasGroup = GetComponent<CanvasGroup>();

            this.coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();
            this.hideService = GlobalServiceLocator.Instance.Get<HideMessagesService>();

            this.hideService.OnHide += OnHide;
            this.hideService.OnShow += OnShow;


            // Subscribing only catches later changes, so a hide that was requested earlier is
            // applied here.
            if (!this.hideService.Visible)
            {
                OnHide();
            }
        }

        protected void OnDestroy()
        {
            this.hideService.OnHide -= OnHide;
            this.hideService.OnShow -= OnShow;

            if (this.coroutineService.HasContext(this))
            {
                this.coroutineService.StopContext(this);
                // Alpha is reset only when a delayed show was still pending.
                this.canvasGroup.alpha = 1f;
            }
        }

        private void OnHide()
        {
            // A pending delayed show is stopped so it cannot make the group visible again.
            if (this.coroutineService.HasContext(this))
            {
                this.coroutineService.StopContext(this);
            }
            this.canvasGroup.alpha = 0f;
        }

        private void OnShow()
        {
            // Alpha returns to 1 after a 0.5 second delay. A hide during that delay cancels it.
            this.coroutineService.StartCoroutine(WaitASec(), this, "");
        }

        private IEnumerator WaitASec()
        {
            var timer = new Timer(0.5f);
            while(timer)
            {
                yield return null;
            }

            // Unity's overloaded null check also catches a CanvasGroup destroyed while the wait
            // was running.
            if (this.canvasGroup != null)
            {
                this.canvasGroup.alpha = 1f;
            }
        }
    }
}
