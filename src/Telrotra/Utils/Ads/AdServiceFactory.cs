/*
 * Builds the AdService with empty banner and interstitial provider lists, taking GlobalEvents and
 * CoroutineService from the injector. Providers are added afterwards through AddBannerProvider and
 * AddInterstitialProvider.
 */
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Ads
{
	public class AdServiceFactory : IServiceFactory<AdService>
	{
		public AdService Construct(IDependencyInjector serviceLocator)
		{
			List<IBannerProvider> bProviders = new List<IBannerProvider>();
			List<IInterstitialProvider> iProviders = new List<IInterstitialProvider>();
			GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();

			return new AdService(bProviders, iProviders, globalEvents, serviceLocator.Get<CoroutineService>());
		}
	}
}
