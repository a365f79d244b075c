namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Provides full-screen (video) ads: checks if one is available for a zone and shows it.
	/// </summary>
	public interface IInterstitialProvider
	{
		string ProviderName { get; }

		void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID);
		void ShowInterstitial(InterstitialClosedCallback callback, string zoneID);
	}
}
