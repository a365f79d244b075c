namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Where on the screen a provider places a banner.
	/// </summary>
	public enum AdPosition
	{
		Bottom,
		Top
	}
}
