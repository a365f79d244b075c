namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// The provider is null when available is false.
	/// </summary>
	public delegate void CheckIsBannerAvailableCallback(bool available, IBannerProvider provider);
}
