/*
 * Builds the banner download service from the shared CoroutineService and the
 * BannerImageDownloadLibrary held by the service locator, with a 10-second timeout for each
 * download.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Downloads
{
    public class BannerImageDownloadServiceFactory : IServiceFactory<BannerImageDownloadService>
    {
        public BannerImageDownloadService Construct(IDependencyInjector serviceLocator)
        {
            var coroutineService = serviceLocator.Get<CoroutineService>();
            var imageDownloadLibrary = serviceLocator.Get<BannerImageDownloadLibrary>();

            return new BannerImageDownloadService(coroutineService, imageDownloadLibrary, 10);
        }
    }
}
