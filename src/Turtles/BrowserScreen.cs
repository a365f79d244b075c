/*
 * Shows a web page inside a UI area through WebdataService and surrounds it with quit, back,
 * forward, retry and privacy buttons. InjectDependencies opens the browser session and either
 * starts the page at initialUrl or shows the error popup. Awake then wires the buttons and the
 * service's navigation event and records an opening analytics action, and OnDestroy undoes that
 * wiring and closes the session. The coupon state and a stopwatch taken in Awake are read again
 * when quit is pressed, to report a closing action.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Turtles
{
	internal class BrowserScreen : MonoBehaviour
	{
		[SerializeField] private string initialUrl = "https://couponsite.example/";

		[SerializeField] private bool enableLoginRedirectWorkaround;

		[SerializeField] private Camera uiCamera;

		[SerializeField] private RectTransform webPageArea;

		[SerializeField] private RectTransform popup;

		[SerializeField] private Button quitButton;

		[SerializeField] private Button backButton;

		[SerializeField] private Button forwardButton;

		[SerializeField] private Button popupRetry;

		[SerializeField] private Button privacyPolicyButton;

		private CoroutineService coroutineService;

		private IEventDispatcher communicationChannel;

		private WebdataService webdataService;

		private CouponsService couponsService;

		private System.Diagnostics.Stopwatch analyticsTimeInBrowser;

		private bool hasCoupon;

		/// <summary>
		/// Must run before Awake, because Awake reads webdataService and couponsService. If the
		/// service is not ready, one webview is generated and readiness is checked again. Only a
		/// ready service is asked to restart at initialUrl; otherwise the popup is shown.
		/// </summary>
		public void InjectDependencies(IEventDispatcher communicationChannel, CoroutineService coroutineService, WebdataService webdataService, CouponsService couponsService)
		{
			this.communicationChannel = communicationChannel;
			this.coroutineService = coroutineService;
			this.couponsService = couponsService;
			this.webdataService = webdataService;

			this.webdataService.OpenedBrowser();

			if (!this.webdataService.IsServiceReady)
			{
				webdataService.GenerateWebviewInstance();
			}

			if (this.webdataService.IsServiceReady)
			{
				this.webdataService.OnRequestRestartEvent(initialUrl, popup.gameObject, webPageArea, uiCamera);
			}
			else
			{
				popup.gameObject.SetActive(true);
			}
		}

		public void Awake()
		{
			quitButton.onClick.AddListener(OnQuitButtonClickEvent);
			popupRetry.onClick.AddListener(OnRetryButtonClickedEvent);
			backButton.onClick.AddListener(OnBackButtonClickedEvent);
			forwardButton.onClick.AddListener(OnForwardButtonClickedEvent);
			privacyPolicyButton.onClick.AddListener(OnGatePrivacyPolicyClickedEvent);
			// Both navigation buttons start disabled until the service raises
			// UpdateFowardsBackwardsButton.
			OnUpdateFowardsBackwardsButton(false, false);

			webdataService.UpdateFowardsBackwardsButton += OnUpdateFowardsBackwardsButton;

			// analytics
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (couponsService.SelectedCoupon != null)
			{
				dictionary.Add("HasCodeSelected", "yes");
				// Cached so the closing action reports the coupon state seen at opening, even if
				// the selection changes later.
				hasCoupon = true;
			}
			else
			{
				hasCoupon = false;
				dictionary.Add("HasCodeSelected", "no");
			}
			Analytics.TrackAction("WebsiteOpened", dictionary);

			analyticsTimeInBrowser = System.Diagnostics.Stopwatch.StartNew();
		}

		/// <summary>
		/// Waits for the end of the first frame, after the UI has been rendered once, before the
		/// service updates its margins.
		/// </summary>
		protected IEnumerator Start()
		{
			yield return new WaitForEndOfFrame();
			webdataService.UpdateCustomMargins();
		}

		protected void OnDestroy()
		{
			webdataService.UpdateFowardsBackwardsButton -= OnUpdateFowardsBackwardsButton;

			quitButton.onClick.RemoveListener(OnQuitButtonClickEvent);
			popupRetry.onClick.RemoveListener(OnRetryButtonClickedEvent);
			backButton.onClick.RemoveListener(OnBackButtonClickedEvent);
			forwardButton.onClick.RemoveListener(OnForwardButtonClickedEvent);
			privacyPolicyButton.onClick.RemoveListener(OnGatePrivacyPolicyClickedEvent);

			coroutineService.StopContext(this);

			// Pairs with the OpenedBrowser call in InjectDependencies.
			webdataService.ClosedBrowser();
		}

		private void OnQuitButtonClickEvent()
		{
			// analytics
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (hasCoupon)
			{
				dictionary.Add("HasCodeSelected", "yes");
			}
			else
			{
				dictionary.Add("HasCodeSelected", "no");
			}
			analyticsTimeInBrowser.Stop();
			// Elapsed seconds are truncated, so 12.9 seconds is reported as "12".
			dictionary.Add("TimeSpendInBrowser", ((int)analyticsTimeInBrowser.Elapsed.TotalSeconds).ToString());
			Analytics.TrackAction("WebsiteClosed", dictionary);

			communicationChannel.Invoke<PressedStickersButtonEvent>(new PressedStickersButtonEvent());
		}

		private void OnRetryButtonClickedEvent()
		{
			// Without a connection only the popup is shown, and the webview is not rebuilt.
			if (Application.internetReachability == NetworkReachability.NotReachable) 
			{
				popup.gameObject.SetActive(true);
				return;
			}

			webdataService.GenerateWebviewInstance();
			webdataService.OnRequestRestartEvent(initialUrl, popup.gameObject, webPageArea, uiCamera);
		}

		private void OnBackButtonClickedEvent()
		{
			webdataService.TryGoBack();
		}

		private void OnForwardButtonClickedEvent()
		{
			webdataService.TryGoForward();
		}

		private void OnGatePrivacyPolicyClickedEvent()
		{
			webdataService.LoadUrl("privacy.html");
		}

		private void OnUpdateFowardsBackwardsButton(bool canGoBackwards, bool canGoForward)
		{			
			backButton.interactable = canGoBackwards;
			forwardButton.interactable = canGoForward;
		}
	}
}
