namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Where on the screen a provider places a banner. No caller names a position yet.
	/// </summary>
	public enum AdPosition
	{
	}
}
