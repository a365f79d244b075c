/*
 * Image download service for banners that adds nothing to the base class, so callers use LoadImage
 * directly.
 */
using Telrotra.Utils.Services;
using UnityEngine.UI;

namespace Telrotra.Utils.Downloads
{
    public class BannerImageDownloadService : ImageDownloadService
    {
        public BannerImageDownloadService(CoroutineService coroutineService, ImageDownloadLibrary imageDownloadLibrary, float timeOutTime) : base(coroutineService, imageDownloadLibrary, timeOutTime)
        {
        }
    }
}
