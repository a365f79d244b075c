using Telrotra.Utils.Events;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// AdService raises this when a provider is asked to show an interstitial.
	/// </summary>
	public class VideoAdStartedEvent : IEvent
	{
		public readonly string ProviderName;
		public readonly string ZoneID;

		public VideoAdStartedEvent(string providerName, string zoneID)
		{
			ProviderName = providerName;
			ZoneID = zoneID;
		}
	}
}
