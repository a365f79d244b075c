/*
 * Shows web images in UI Image components, keeping a sprite cache for each URL and merging
 * concurrent requests for the same URL. The constructor copies placeholder sprites and colours
 * from an ImageDownloadLibrary and seeds the cache with its precached images. LoadImage serves a
 * cache hit at once. On a miss it shows the loading placeholder and queues a callback under the
 * URL in pendingRequest. For the first request only, it also starts a download coroutine and a
 * timeout coroutine that share one context object. Whichever ends first runs ExcecuteCallbacks,
 * which empties that URL's queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Telrotra.Utils.Downloads
{
    public class ImageDownloadService : IService
    {
        /// <summary>
        /// Signature of queued callbacks. The sprite is whatever the cache holds for the URL when
        /// the callbacks run, so after a failure it is null unless the URL was cached by other
        /// means.
        /// </summary>
        public delegate void ImageDownloaded(bool success, string error, Sprite sprite);

        #region Fields

        CoroutineService coroutineService;

        /// <summary>
        /// Keyed by the exact URL string. Precached images, finished downloads and CacheImage all
        /// write here, and entries stay until ClearCache.
        /// </summary>
        Dictionary<string, CachedWebImage> cachedImages = new Dictionary<string, CachedWebImage>();
        /// <summary>
        /// Holds one callback list per URL whose download is in flight. A key's presence means a
        /// download is already running, so later callers only append; ExcecuteCallbacks removes the
        /// key.
        /// </summary>
        Dictionary<string, List<ImageDownloaded>> pendingRequest = new Dictionary<string, List<ImageDownloaded>>();

        Sprite loadingSprite;
        Color loadingColor;
        Sprite failedSprite;
        Color failedColor;

        /// <summary>
        /// Seconds given to WaitForSeconds before a pending URL is failed with "Timed Out"; both
        /// factories pass 10.
        /// </summary>
        float timeOutTime;

        #endregion

        #region Public Methods

        public ImageDownloadService(CoroutineService coroutineService, ImageDownloadLibrary imageDownloadLibrary, float timeOutTime)
        {
            this.coroutineService = coroutineService;

            loadingSprite = imageDownloadLibrary.LoadingSprite;
            loadingColor = imageDownloadLibrary.LoadingColor;

            failedSprite = imageDownloadLibrary.FailedSprite;
            failedColor = imageDownloadLibrary.FailedColor;

            this.timeOutTime = timeOutTime;


            // Entries are cached in array order, so a later entry with the same URL replaces an
            // earlier one.
            foreach (CachedWebImage image in imageDownloadLibrary.PrecachedImages)
            {
                CacheSprite(image.URL, image.Sprite);
            }
        }

        /// <summary>
        /// Loads Image.
        /// </summary>
        public void LoadImage(Image targetImageContainer, string url, Action imageSetCallback = null)
        {
            // A no-op default lets every later branch call imageSetCallback without a null check.
            if (imageSetCallback == null)
            {
                imageSetCallback = () => { };
            }

            // A null or empty URL goes straight to the failed placeholder without touching the
            // cache or the network, and the callback still fires once.
            if (string.IsNullOrEmpty(url))
            {
                targetImageContainer.enabled = true;
                targetImageContainer.sprite = failedSprite;
                targetImageContainer.color = failedColor;
                imageSetCallback();
                return;
            }

            var cachedSprite = GetCachedSprite(url);
            if (cachedSprite != null)
            {
                targetImageContainer.enabled = true;
                // The colour is reset here, so no tint from an earlier placeholder stays on a
                // cached sprite.
                targetImageContainer.sprite = cachedSprite;
                targetImageContainer.color = Color.white;
                imageSetCallback();
                return;
            }

            // Runs once the download or the timeout resolves. The Unity object truth test skips
            // containers destroyed while waiting. On success the tint is reset to white so the
            // loading colour does not remain.
            ImageDownloaded imageDownloadedCallback = (success, error, sprite) =>
            {
                if (success)
                {
                    if (targetImageContainer)
                    {
                        targetImageContainer.enabled = true;
                        targetImageContainer.sprite = sprite;
                        targetImageContainer.color = Color.white;
                        imageSetCallback();
                    }
                }
                else if (targetImageContainer)
                {
                    targetImageContainer.sprite = failedSprite;
                    targetImageContainer.color = failedColor;
                    targetImageContainer.enabled = true;
                    imageSetCallback();
                }
            };

            // The placeholder is set and imageSetCallback invoked right away. On a cache miss the
            // callback therefore fires twice for a live container: once for the loading sprite and
            // again when the queued callback resolves.
            targetImageContainer.enabled = true;
            targetImageContainer.sprite = loadingSprite;
            targetImageContainer.color = loadingColor;
            imageSetCallback();

            // Check if loading in progress
            if (pendingRequest.ContainsKey(url))
            {
                // A request for a URL that is already downloading only queues its callback. For
                // example, three avatars sharing one URL cause one web request and three callback
                // runs.
                pendingRequest[url].Add(imageDownloadedCallback);
                return;
            }

            // The list is created before the coroutines start, so callers arriving during the
            // download find the key.
            pendingRequest.Add(url, new List<ImageDownloaded>());
            pendingRequest[url].Add(imageDownloadedCallback);

            // The shared context object links the download and timeout coroutines, so whichever
            // finishes can pass it to StopContext.
            var context = new object();
            IEnumerator download = DownloadImage(url, targetImageContainer, context);
            IEnumerator timeout = TimeOut(timeOutTime, url, targetImageContainer, context);
            coroutineService.StartCoroutine(download, context, "Load image: " + url);
            coroutineService.StartCoroutine(timeout, context, "Load image timeout : " + url);
        }

        /// <summary>
        /// Adds sprite to cache, overwrites existing if same url.
        /// </summary>
        public void CacheImage(string url, Sprite image)
        {
            CachedWebImage webImage = new CachedWebImage(image, url);

            // Replaces any entry for the URL. A later LoadImage for that URL is then a cache hit
            // and never downloads.
            if (cachedImages.ContainsKey(url))
            {
                cachedImages[url] = webImage;
            }
            else
            {
                cachedImages.Add(url, webImage);
            }
        }

        /// <summary>
        /// Clears the cached images.
        /// </summary>
        public void ClearCache()
        {
            // Also removes the precached library images, since they share this dictionary. Queued
            // requests in pendingRequest are left as they are.
            cachedImages.Clear();
        }

        #endregion

        #region Private Methods

        private IEnumerator TimeOut(float _timeOutTime, string url, Image targetImageContainer, object context)
        {
            yield return new WaitForSeconds(_timeOutTime);

            // If the download already finished, the URL is no longer in pendingRequest and this
            // call does nothing.
            ExcecuteCallbacks(url, false, "Timed Out");
            coroutineService.StopContext(context);
        }

        private IEnumerator TimeOut(float _timeOutTime, string url, RawImage targetImageContainer, Image loadingImageContainer, object context)
        {
            yield return new WaitForSeconds(_timeOutTime);

            ExcecuteCallbacks(url, false, "Timed Out");
            coroutineService.StopContext(context);
        }

        private IEnumerator DownloadImage(string url, Image targetImageContainer, object context)
        {
            bool success = false;
            string error = null;

            UnityWebRequest request = new UnityWebRequest();
            // The texture download handler decodes the response body into the texture read below.
            DownloadHandlerTexture downloadHandler = new DownloadHandlerTexture();
            request.url = url;
            request.downloadHandler = downloadHandler;

            yield return request.SendWebRequest();

            // Any non-empty request.error counts as failure, and nothing is cached in that case.
            if (!string.IsNullOrEmpty(request.error))
            {
                error = request.error;
            }
            else
            {
                // The sprite covers the whole texture, with its pivot at the bottom-left and 100
                // pixels per unit. For example, a 256×128 texture gives Rect(0,0,256,128).
                Sprite sprite = Sprite.Create(downloadHandler.texture, new Rect(0, 0, downloadHandler.texture.width, downloadHandler.texture.height), new Vector2(0f, 0f), 100f);
                // Caching before ExcecuteCallbacks lets GetCachedSprite hand the new sprite to
                // every queued callback.
                CacheSprite(url, sprite);
                success = true;
            }

            ExcecuteCallbacks(url, success, error);
            coroutineService.StopContext(context);
        }

        private IEnumerator DownloadImage(string url, RawImage targetImageContainer, Image loadingImageContainer, object context)
        {
            bool success = false;
            string error = null;

            UnityWebRequest request = new UnityWebRequest(url);
            DownloadHandlerTexture downloadHandler = new DownloadHandlerTexture();
            request.downloadHandler = downloadHandler;

            yield return request.SendWebRequest();

            if (!string.IsNullOrEmpty(request.error))
            {
                error = request.error;
            }
            else
            {
                Sprite sprite = Sprite.Create(downloadHandler.texture, new Rect(0, 0, downloadHandler.texture.width, downloadHandler.texture.height), new Vector2(0f, 0f), 100f);
                CacheSprite(url, sprite);
                success = true;
            }

            ExcecuteCallbacks(url, success, error);
            coroutineService.StopContext(context);
        }

        /// <summary>
        /// Remove followed by Add gives the same overwrite result as CacheImage.
        /// </summary>
        private void CacheSprite(string url, Sprite sprite)
        {
            if (cachedImages.ContainsKey(url))
            {
                cachedImages.Remove(url);
            }

            CachedWebImage webImage = new CachedWebImage(sprite, url);
            cachedImages.Add(url, webImage);
        }

        /// <summary>
        /// If sprite is cached returns cached sprite.
        /// </summary>
        private Sprite GetCachedSprite(string url)
        {
            if (cachedImages.ContainsKey(url))
            {
                return cachedImages[url].Sprite;
            }

            return null;
        }

        private void ExcecuteCallbacks(string url, bool success, string error)
        {
            if (pendingRequest.ContainsKey(url))
            {
                // The list is copied and its key removed before any callback runs. This way
                // callbacks never alter the list being iterated, and a later ExcecuteCallbacks
                // from the other coroutine finds nothing to run.
                List<ImageDownloaded> loadedCallbacks = new List<ImageDownloaded>(pendingRequest[url]);
                pendingRequest.Remove(url);

                foreach (ImageDownloaded loadedCallback in loadedCallbacks)
                {
                    if (loadedCallback != null)
                    {
                        loadedCallback(success, error, GetCachedSprite(url));
                    }
                }
            }
        }

        #endregion
    }
}
