using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// ad service that allows you to query for banners and video ads from various ad networks.
	/// </summary>
	public class AdService : IService, IBannerProvider, IInterstitialProvider
	{
		public string ProviderName
		{
			get { return "AdService"; }
		}

		public float TimeSinceStartupLastInterstitialShown
		{
			get { return timeSinceStartupLastInterstitialShown; }
		}

		/// <summary>
		/// Starts far in the past so the gap since the last interstitial is huge before any is
		/// shown. At startup time 5 it reads 100000005 seconds.
		/// </summary>
		private float timeSinceStartupLastInterstitialShown = -100000000f;

		private List<string> adZonesShowingBanners = new List<string>();
		private Dictionary<string, List<IInterstitialProvider>> availableInterstitialsPerAdUnitID = new Dictionary<string, List<IInterstitialProvider>>();
		/// <summary>
		/// Zones hidden while a show request may still be waiting for an availability answer.
		/// </summary>
		private List<string> bannersToHide = new List<string>();
		
		private List<IBannerProvider> bannerProviders;
		private List<IInterstitialProvider> interstitialProviders;
		private GlobalEvents globalEvents = null;
		private bool pauseAudio = false;
		private float unpausedVolume = 1.0f;

		public AdService(List<IBannerProvider> bannerProviders, List<IInterstitialProvider> interstitialProviders, GlobalEvents globalEvents, CoroutineService coroutineService)
		{
			this.bannerProviders = bannerProviders;
			this.interstitialProviders = interstitialProviders;
			this.globalEvents = globalEvents;
			// Audio pause state is synced by this coroutine for the service's whole lifetime.
			coroutineService.StartCoroutine(PauseSoundOnMainThread(), this);
		}

		public void ResetTimeSinceStartupLastInterstitialShown()
		{
			timeSinceStartupLastInterstitialShown = Time.realtimeSinceStartup;
		}

		public void AddInterstitialProvider(IInterstitialProvider interstitialProvider)
		{
			interstitialProviders.Add(interstitialProvider);
		}

		public void AddBannerProvider(IBannerProvider bannerProvider)
		{
			bannerProviders.Add(bannerProvider);
		}

		/// <summary>
		/// Checks to see if a banner is available with the provided ad settings
		/// </summary>
		/// <param name="callback"> Callback to fire with result. Provider will be null when available is false </param>
		/// <param name="zoneID"> zone to show banner in </param>
		public void CheckIsBannerAvailable(CheckIsBannerAvailableCallback callback, string zoneID, AdSize adSize, AdPosition adPosition)
		{
			if (bannerProviders.Count == 0)
			{
				callback(false, null);
				return;
			}

			// All providers are asked at once. The callback fires once: on the first positive
			// answer, or with false after every provider has said no. Answers that arrive after a
			// success are counted and ignored.
			int providersChecked = 0;
			bool found = false;
			for (int i = 0; i < bannerProviders.Count; ++i)
			{
				// found only turns true inside callbacks, so this exit matters only for providers
				// that answer synchronously.
				if (found)
				{
					return;
				}
				bannerProviders[i].CheckIsBannerAvailable((available, provider) =>
				{
					++providersChecked;

					if (found)
					{
						return;
					}
					if (available == true)
					{
						found = true;
						callback(true, provider);
					}
					else if (providersChecked == bannerProviders.Count)
					{
						callback(false, null);
					}
				}, zoneID, adSize, adPosition);
			}
		}

		/// <summary>
		/// Requests a banner to be shown
		/// </summary>
		/// <param name="callback"> callback to fire when or if banner has been shown </param>
		/// <param name="zoneID"> zone to show banner in </param>
		public void ShowBanner(BannerShownCallback callback, string zoneID, AdSize adSize, AdPosition adPosition)
		{
			if (bannerProviders.Count == 0)
			{
				callback(false);
				return;
			}

			// A new show cancels an earlier hide of this zone, so only a hide issued after this
			// point suppresses it.
			if (bannersToHide.Contains(zoneID))
			{
				bannersToHide.Remove(zoneID);
			}
			CheckIsBannerAvailable((available, provider) =>
			{
				if (bannersToHide.Contains(zoneID))
				{
					//we've requested a hide since we started, evidently, so let's not actually show this.
					callback(false);
					return;
				}
				if (available)
				{
					provider.ShowBanner((shown) =>
					{
						if (shown && !adZonesShowingBanners.Contains(zoneID)) adZonesShowingBanners.Add(zoneID);
						callback(shown);
					}, zoneID, adSize, adPosition);
				}
				else
				{
					callback(false);
				}
			}, zoneID, adSize, adPosition);
		}

		/// <summary>
		/// If a banner is currently active, close it. 
		/// </summary>
		public void HideBanner(string zoneID)
		{
			// Recorded even if nothing is showing, so a show still in flight is dropped when its
			// answer arrives. Every provider is told to hide, since which one showed the banner is
			// not tracked.
			if (!bannersToHide.Contains(zoneID))
			{
				bannersToHide.Add(zoneID);
			}
			adZonesShowingBanners.Remove(zoneID);
			foreach (IBannerProvider provider in bannerProviders)
			{
				provider.HideBanner(zoneID);
			}
		}

		/// <summary>
		/// Checks any provider to see if it has an ad ready with the provided zone ID in cache
		/// </summary>
		/// <param name="zoneID"> zone to retrieve cached ads from</param>
		/// <returns> returns true when a provider has loaded an ad and it can be shown</returns>
		public bool HasCachedInterstitialAvailable(string zoneID)
		{
			if (interstitialProviders.Count == 0)
			{
				return false;
			}

			if (availableInterstitialsPerAdUnitID.ContainsKey(zoneID) && availableInterstitialsPerAdUnitID[zoneID] != null &&
				availableInterstitialsPerAdUnitID[zoneID].Count > 0)
			{
				return true;
			}

			//start a search to find one for next time.
			CheckIsInterstitialAvailable((x, y) => { }, zoneID);

			return false;
		}

		/// <summary>
		/// Checks all providers to see if any one of them has an ad ready
		/// </summary>
		/// <param name="callback"> Callback to fire with result</param>
		/// <param name="zoneID"> The ad unit ID used by providers to request an ad</param>
		public void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID)
		{
			if (interstitialProviders.Count == 0)
			{
				callback(false, null);
				return;
			}

			// Cache hit answers without asking providers, returning the first cached provider.
			if (availableInterstitialsPerAdUnitID.ContainsKey(zoneID) && availableInterstitialsPerAdUnitID[zoneID] != null &&
				availableInterstitialsPerAdUnitID[zoneID].Count > 0)
			{
				//we already know one is available.
				callback(true, availableInterstitialsPerAdUnitID[zoneID][0]);
				return;
			}

			int providersChecked = 0;
			bool found = false;
			for (int i = 0; i < interstitialProviders.Count; ++i)
			{
				if (found)
				{
					return;
				}
				interstitialProviders[i].CheckIsInterstitialAvailable((available, provider) =>
				{
					if (available)
					{
						// Every positive answer is cached, including ones after the first success,
						// so later requests can use them.
						CacheAvailableInterstitial(zoneID, provider);
					}

					++providersChecked;

					if (found)
					{
						return;
					}
					if (available == true)
					{
						found = true;
						callback(true, provider);
					}
					else if (providersChecked == interstitialProviders.Count)
					{
						// Raised only once every provider has reported no interstitial.
						globalEvents.Invoke(new VideoAdUnavailableEvent(zoneID));
						callback(false, null);
					}
				}, zoneID);
			}
		}

		/// <summary>
		/// Requests the ad service to show an ad. Shows the first one that it finds.
		/// </summary>
		/// <param name="callback"> Callback to fire when an ad is actually shown or an error occurs</param>
		/// <param name="zoneID"> The ad unit ID used by different providers to control which ad they may show</param>
		public void ShowInterstitial(InterstitialClosedCallback callback, string zoneID)
		{
			if (interstitialProviders.Count == 0)
			{
				callback(false, false, false, false, null);
				return;
			}

			InterstitialClosedCallback interimCallback = (finished, wasAdAvailable, wasClicked, wasRewardedAd, provider) =>
			{
				// Provider close callbacks are routed through MainThreadService before touching
				// service state, Unity APIs or the caller.
				GlobalServiceLocator.Instance.Get<MainThreadService>().PerformOnMainThread(delegate
				{
					pauseAudio = false;
					timeSinceStartupLastInterstitialShown = Time.realtimeSinceStartup;
					globalEvents.Invoke(new VideoAdFinishedEvent(provider.ProviderName, finished, wasAdAvailable, wasClicked, wasRewardedAd, zoneID));
					callback(finished, wasAdAvailable, wasClicked, wasRewardedAd, provider);
				});
			};
			CheckIsInterstitialAvailable((available, provider) =>
			{
				if (available)
				{
					// Removed before showing because a shown ad is used up; the next request must
					// query again.
					RemoveCachedAvailableInterstitial(zoneID, provider);
					globalEvents.Invoke(new VideoAdStartedEvent(provider.ProviderName, zoneID));
					// The coroutine applies the pause on the next frame. The current volume is
					// saved so it can be restored on unpause.
					pauseAudio = true;
					unpausedVolume = AudioListener.volume;
					//on some devices audio will not pause if it was currently playing.
					provider.ShowInterstitial(interimCallback, zoneID);
				}
				else
				{
					callback(false, false, false, false, provider);
				}
			}, zoneID);
		}

		/// <summary>
		/// returns whether or not an ad is currently showing at an ad zone.
		/// </summary>
		/// <param name="adZone"> zone (eg: pre-roll) to check</param>
		/// <returns> returns true while a banner is showing in this zone </returns>
		public bool CheckIsBannerShowing(string adZone)
		{
			return adZonesShowingBanners.Contains(adZone);
		}

		/// <summary>
		/// Applies the requested audio pause state when it changes, restoring the volume when unpausing.
		/// Often if we attempt to pause audio in the middle of an update, it won't pause for a bit in certain UI turning off cases.
		/// </summary>
		private IEnumerator PauseSoundOnMainThread()
		{
			bool appliedPauseAudio = false;
			while (true)
			{
				yield return null;

				// Acts only on a change, so the volume is restored once per unpause rather than
				// every frame.
				if (appliedPauseAudio != pauseAudio)
				{
					appliedPauseAudio = pauseAudio;
					AudioListener.pause = pauseAudio;
					if (!pauseAudio)
					{
						AudioListener.volume = unpausedVolume;
					}
				}
			}
		}

		private void CacheAvailableInterstitial(string zoneID, IInterstitialProvider provider)
		{
			if (!availableInterstitialsPerAdUnitID.ContainsKey(zoneID))
			{
				availableInterstitialsPerAdUnitID.Add(zoneID, new List<IInterstitialProvider>());
			}
			if (!availableInterstitialsPerAdUnitID[zoneID].Contains(provider))
			{
				availableInterstitialsPerAdUnitID[zoneID].Add(provider);
			}
		}

		private void RemoveCachedAvailableInterstitial(string zoneID, IInterstitialProvider provider)
		{
			if (availableInterstitialsPerAdUnitID.ContainsKey(zoneID))
			{
				availableInterstitialsPerAdUnitID[zoneID].Remove(provider);
			}
		}
	}
}
