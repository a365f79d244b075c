namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Provides banners: checks if one is available for a zone, shows it and hides it.
	/// </summary>
	public interface IBannerProvider
	{
		string ProviderName { get; }

		void CheckIsBannerAvailable(CheckIsBannerAvailableCallback callback, string zoneID, AdSize adSize, AdPosition adPosition);
		void ShowBanner(BannerShownCallback callback, string zoneID, AdSize adSize, AdPosition adPosition);
		void HideBanner(string zoneID);
	}
}
