/*
 * Fakes an ad network for both banners and interstitials, deciding every result with
 * RollForSuccess against successOdds. Availability checks and banner shows are answered
 * asynchronously through a coroutine after a random delay. An interstitial that rolls success
 * opens a DummyAdDisplay for 3 seconds and maps its Finish, Skip and Error events onto the
 * closed-callback flags.
 */
using System.Collections;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Dummy test provider to use in standalone.
	/// </summary>
	public class DummyAdProvider : IInterstitialProvider, IBannerProvider
	{
		private readonly string providerName;
		private readonly float successOdds;

		private CoroutineService coroutineService;
		
		public string ProviderName
		{
			get { return providerName; }
		}

		public DummyAdProvider(CoroutineService coroutineService, string providerName, float successOdds)
		{
			this.providerName = providerName;
			this.successOdds = successOdds;
			this.coroutineService = coroutineService;
		}

		public void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID)
		{
			// The answer arrives after 0.1 to 3 seconds, so when several providers are registered,
			// AdService receives their replies in random order.
			coroutineService.StartCoroutine(DelayedCallback(() =>
			{
				callback(RollForSuccess(), this);
			}), this);
		}

		public void ShowInterstitial(InterstitialClosedCallback callback, string zoneID)
		{
			// The roll is repeated when the ad is shown, so a provider that reported an ad as
			// available can still fail here.
			if (RollForSuccess())
			{
				GameObject adGO = new GameObject() { name = "adGO" };
				DummyAdDisplay dummyAdDisplay = adGO.AddComponent<DummyAdDisplay>();
				dummyAdDisplay.Initialize(3);

				dummyAdDisplay.ErrorEvent += () =>
				{
					callback(false, false, false, false, this);
				};

				dummyAdDisplay.FinishEvent += () =>
				{
					callback(true, true, false, false, this); //asked to show an ad, got one, watched it to the end
				};

				dummyAdDisplay.SkipEvent += () =>
				{
					callback(false, true, false, false, this);  //asked to show an ad, got one, but did not finish it
				};
			}
			else
			{
				callback(false, false, false, false, this);
			}
		}

		public void CheckIsBannerAvailable(CheckIsBannerAvailableCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition)
		{
			coroutineService.StartCoroutine(DelayedCallback(() =>
			{
				callback(RollForSuccess(), this);
			}), this);
		}

		public void ShowBanner(BannerShownCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition)
		{
			coroutineService.StartCoroutine(DelayedCallback(() =>
			{
				callback(RollForSuccess());
			}, 0.1f, 0.25f), this);
		}

		/// <summary>
		/// Banners are never drawn, because ShowBanner only reports a roll, so there is nothing to
		/// hide.
		/// </summary>
		public void HideBanner(string adUnitID)
		{
		}
		
		private IEnumerator DelayedCallback(System.Action callback, float minTime = 0.1f, float maxTime = 3.0f)
		{
			// The delay is drawn from the inclusive range, for example 0.1 to 0.25 seconds for
			// banner shows.
			float delay = Random.Range(minTime, maxTime);
			yield return new WaitForSeconds(delay);
			callback();
		}

		private bool RollForSuccess()
		{
			// The endpoints are handled first, so odds of 1 or more always succeed and odds of 0
			// or less never do. With odds of 0.7, a draw of 0.42 succeeds and a draw of 0.85
			// fails.
			if (successOdds >= 1.0f)
			{
				return true;
			}
			else if (successOdds <= 0)
			{
				return false;
			}
			else if (Random.Range(0.0f, 1.0f) <= successOdds)
			{
				return true;
			}
			return false;
		}
	}
}
