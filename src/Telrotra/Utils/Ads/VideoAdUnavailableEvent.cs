using Telrotra.Utils.Events;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// AdService raises this when every interstitial provider has answered that it has no ad for the zone.
	/// </summary>
	public class VideoAdUnavailableEvent : IEvent
	{
		public readonly string ZoneID;

		public VideoAdUnavailableEvent(string zoneID)
		{
			ZoneID = zoneID;
		}
	}
}
