using Telrotra.Utils.Events;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// AdService raises this when a shown interstitial is closed, with the provider's outcome flags.
	/// </summary>
	public class VideoAdFinishedEvent : IEvent
	{
		public readonly string ProviderName;
		public readonly bool Finished;
		public readonly bool WasAdAvailable;
		public readonly bool WasClicked;
		public readonly bool WasRewardedAd;
		public readonly string ZoneID;

		public VideoAdFinishedEvent(string providerName, bool finished, bool wasAdAvailable, bool wasClicked, bool wasRewardedAd, string zoneID)
		{
			ProviderName = providerName;
			Finished = finished;
			WasAdAvailable = wasAdAvailable;
			WasClicked = wasClicked;
			WasRewardedAd = wasRewardedAd;
			ZoneID = zoneID;
		}
	}
}
