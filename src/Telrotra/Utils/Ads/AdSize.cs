namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Size of a banner asked of a provider. No caller names a size yet.
	/// </summary>
	public enum AdSize
	{
	}
}
