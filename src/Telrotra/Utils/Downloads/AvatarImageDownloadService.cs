/*
 * Image download service for avatars. LoadAvatar forwards to LoadImage with no completion
 * callback, so the placeholder, cache and timeout behaviour all come from the base class.
 */
using Telrotra.Utils.Services;
using UnityEngine.UI;

namespace Telrotra.Utils.Downloads
{
    public class AvatarImageDownloadService : ImageDownloadService
    {
        public AvatarImageDownloadService(CoroutineService coroutineService, ImageDownloadLibrary imageDownloadLibrary, float timeOutTime) : base(coroutineService, imageDownloadLibrary, timeOutTime)
        {
        }

        public void LoadAvatar(Image targetImageContainer, string url)
        {
            LoadImage(targetImageContainer, url);
        }
    }
}
