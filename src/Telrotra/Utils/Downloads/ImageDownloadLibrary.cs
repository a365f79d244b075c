/*
 * Abstract ScriptableObject asset, registered as a service, holding the placeholders and precached
 * images that an ImageDownloadService copies in its constructor. Each subclass is a separate asset
 * type, so the avatar and banner services resolve different libraries.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Downloads
{
    /// <summary>
    /// Base for ScriptableObject for storing default webImages and mapping it to urls.
    /// </summary>
    public abstract class ImageDownloadLibrary : ScriptableObject, IService
    {
        public CachedWebImage[] PrecachedImages { get { return precachedImages; } }
        public Sprite LoadingSprite { get { return loadingSprite; } }
        public Color LoadingColor { get { return loadingColor; } }
        public Sprite FailedSprite { get { return failedSprite; } }
        public Color FailedColor { get { return failedColor; } }

        /// <summary>
        /// Starts as an empty array, so the service's precaching loop does nothing when no images
        /// are set.
        /// </summary>
        [SerializeField] CachedWebImage[] precachedImages = new CachedWebImage[0];
        [SerializeField] Sprite loadingSprite;
        [SerializeField] Color loadingColor;
        [SerializeField] Sprite failedSprite;
        [SerializeField] Color failedColor;

        protected ImageDownloadLibrary() { }
    }
}
