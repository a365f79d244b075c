/*
 * Shows legal documents in an in-app web view, with one page per toggle. InjectDependencies must
 * run before Start: it stores the services, tells the web service a browser opened, creates a
 * webview instance if the service is not ready, and loads the privacy page into the popup area.
 * Start then hooks the four toggles, switches the privacy one on, and updates margins after the
 * frame ends. OnDestroy unhooks the toggles and reports that the browser closed.
 */
using System.Collections;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class PrivacyScreen : MonoBehaviour
	{
		public const string PRIVACY = "privacy.html";
		public const string END_USER = "enduser.html";
        public const string CHANGES = "changes.html";
        public const string ARBITRATION_FAQ = "arbitration-faq.html";

		[SerializeField]
		private Toggle privacy;

		[SerializeField]
		private Toggle endUser;

		[SerializeField]
		private Toggle changes;

		[SerializeField]
        private Toggle arbitrationFaq;

		[SerializeField]
		private RectTransform popup;

		[SerializeField]
        private RectTransform webPageArea;

        [SerializeField]
        private Camera uiCamera;

		[SerializeField]
		[ConstantTag(typeof(string), typeof(AudioActions))]
		private string audioToggleSound = "GLOBAL/UI/BUTTON_PRESS";

		private WebdataService webdataService;
		private GlobalEvents globalEvents;

		public void InjectDependencies(GlobalEvents globalEvents, CoroutineService coroutineService, PlayerCameraService playerCameraService, WebdataService webdataService)
		{
			this.globalEvents = globalEvents;
			Debug.Log("PRIVACY VISIBILITY");

			// Start up browser:
			this.webdataService = webdataService;
            webdataService.OpenedBrowser();

			// Both branches end by loading PRIVACY, and a service that is not ready first gets a
			// webview instance generated.
			if (!this.webdataService.IsServiceReady)
			{
				Debug.Log("Initial spawning did NOT work");
				webdataService.GenerateWebviewInstance();

				this.webdataService.OnRequestRestartEvent(PRIVACY, popup.gameObject, webPageArea, uiCamera);
			}
			else
			{
				Debug.Log("Initial spawning DOES work. Try loading link");
				this.webdataService.OnRequestRestartEvent(PRIVACY, popup.gameObject, webPageArea, uiCamera);
			}
		}

		protected IEnumerator Start()
		{
			privacy.onValueChanged.AddListener(OnPrivacyToggle);
        	endUser.onValueChanged.AddListener(OnEndUserToggle);
        	changes.onValueChanged.AddListener(OnChangesToggle);
	        arbitrationFaq.onValueChanged.AddListener(OnArbitrationFaqToggle);

	        // Setting isOn after the listeners are attached fires OnPrivacyToggle if the toggle
	        // was off, which loads the privacy page and plays the toggle sound.
	        privacy.isOn = true;

            yield return new WaitForEndOfFrame();
            webdataService.UpdateCustomMargins();
        }

        public void OnDestroy()
		{
			privacy.onValueChanged.RemoveListener(OnPrivacyToggle);
        	endUser.onValueChanged.RemoveListener(OnEndUserToggle);
			changes.onValueChanged.RemoveListener(OnChangesToggle);
			arbitrationFaq.onValueChanged.RemoveListener(OnArbitrationFaqToggle);

            webdataService.ClosedBrowser();
        }

        private void OnPrivacyToggle(bool state)
        {
        	ToggledToggle(privacy, PRIVACY, state);
		}

		private void OnEndUserToggle(bool state)
		{
			ToggledToggle(endUser, END_USER, state);
		}

		private void OnChangesToggle(bool state)
		{
			ToggledToggle(changes, CHANGES, state);
		}

        private void OnArbitrationFaqToggle(bool state)
        {
            ToggledToggle(arbitrationFaq, ARBITRATION_FAQ, state);
        }

		/// <summary>
		/// Runs for changes both on and off. Only switching on loads the page and plays the sound,
		/// while the Animator's Selected flag follows the state either way.
		/// </summary>
		private void ToggledToggle(Toggle toggle, string policyPath, bool state)
		{
			if (state)
			{
		        			    GlobalServiceLocator.Instance.Get<WebdataService>().LoadUrl(policyPath);

				globalEvents.Invoke(new AudioEvent("PLAY", audioToggleSound, null, gameObject));
			}
			toggle.GetComponent<Animator>().SetBool("Selected", state);
		}
	}
}
