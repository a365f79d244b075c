/*
 * Builds the avatar download service from the shared CoroutineService and the
 * AvatarImageDownloadLibrary held by the service locator, with a 10-second timeout for each URL
 * download.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Downloads
{
    public class AvatarImageDownloadServiceFactory : IServiceFactory<AvatarImageDownloadService>
    {
        public AvatarImageDownloadService Construct(IDependencyInjector serviceLocator)
        {
            var coroutineService = serviceLocator.Get<CoroutineService>();
            var imageDownloadLibrary = serviceLocator.Get<AvatarImageDownloadLibrary>();

            return new AvatarImageDownloadService(coroutineService, imageDownloadLibrary, 10);
        }
    }
}
