namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Size of a banner asked of a provider.
	/// </summary>
	public enum AdSize
	{
		Banner,
		SmartBanner
	}
}
