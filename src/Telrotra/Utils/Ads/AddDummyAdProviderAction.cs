using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Action to add a dummy ad provider into the ad service. Useful for debugging.
	/// Designed to be used when the game starts
	/// </summary>
	public class AddDummyAdProviderAction : StateAction
	{
		[SerializeField]
		private bool showOnDevice;

		[SerializeField]
		private float requestFailChance;

		protected override void OnStateStarting(System.Action onCompleteCallback)
		{
			if(!showOnDevice)
			{
				base.OnStateStarting(onCompleteCallback);
				return;
			}

			AdService adService = GlobalServiceLocator.Instance.Get<AdService>();
			// Odds are 1 minus the clamped fail chance. A chance of 0.25 gives 0.75, and anything
			// from 1 up gives 0, so nothing ever succeeds. A negative chance gives odds above 1,
			// which always succeed.
			DummyAdProvider adProvider = new DummyAdProvider(GlobalServiceLocator.Instance.Get<CoroutineService>(), "AdMob Dummy", 1f - Mathf.Min(requestFailChance, 1f));
			adService.AddBannerProvider(adProvider);
			adService.AddInterstitialProvider(adProvider);

			base.OnStateStarting(onCompleteCallback);
		}
	}
}
