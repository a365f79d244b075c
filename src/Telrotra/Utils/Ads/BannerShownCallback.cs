/*
 * What ShowBanner reports back: whether the provider showed the banner.
 */
namespace Telrotra.Utils.Ads
{
	public delegate void BannerShownCallback(bool shown);
}
