namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// finished: watched to the end; wasAdAvailable: an ad was shown at all; wasRewardedAd: the ad was a rewarded one.
	/// </summary>
	public delegate void InterstitialClosedCallback(bool finished, bool wasAdAvailable, bool wasClicked, bool wasRewardedAd, IInterstitialProvider provider);
}
