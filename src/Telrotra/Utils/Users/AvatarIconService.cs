/*
 * Puts avatar images from URLs into RawImage components. It shows a loading image while a download
 * runs, and a failure image on an empty URL, a request error or a timeout. Each uncached load
 * starts a download coroutine and a timeout coroutine under one shared context object, and
 * whichever ends first calls StopContext with that object. Successful downloads go into a
 * URL-keyed cache, so a repeated URL is shown at once without a request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;

namespace Telrotra.Utils.Users
{
	public class AvatarIconService : IService
	{
		/// <summary>
		/// Pairs a downloaded sprite with the UTC time it was cached, taken from the
		/// CurrentTimeService.
		/// </summary>
		public class CachedAvatar
		{
			private System.DateTime cacheTime;
			private Sprite avatar;


			public System.DateTime CacheTime { get { return cacheTime; } }
			public Sprite Avatar { get { return avatar; } }


			public CachedAvatar(System.DateTime cacheTime, Sprite avatar)
			{
				this.cacheTime = cacheTime;
				this.avatar = avatar;
			}
		}

		private ICoroutineService coroutineService;
		private Sprite loadingSprite;
		private Sprite failedSprite;
		/// <summary>
		/// Keyed by the exact URL string; entries stay until ClearCache empties the whole map.
		/// </summary>
		private Dictionary<string, CachedAvatar> cachedAvatars = new Dictionary<string, CachedAvatar>();
		private float timeOutTime;
		private CurrentTimeService currentTimeService;


		public AvatarIconService(ICoroutineService coroutineService, Sprite loadingSprite, Sprite failedSprite, CurrentTimeService currentTimeService, float timeOutTime)
		{
			this.coroutineService = coroutineService;
			this.loadingSprite = loadingSprite;
			this.failedSprite = failedSprite;
			this.currentTimeService = currentTimeService;
			this.timeOutTime = timeOutTime;
		}

		public void LoadAvatar(RawImage targetImage, string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				targetImage.texture = failedSprite.texture;
				return;
			}

			Sprite sprite = GetCachedSprite(url);
			if (sprite != null)
			{
				targetImage.texture = sprite.texture;
				return;
			}

			targetImage.texture = loadingSprite.texture;
			// A fresh object for each call, so the two coroutines below share a key that no other
			// avatar load uses.
			object context = new object();

			IEnumerator loadCoroutine = DownloadAvatar(url, targetImage, context);
			IEnumerator timeOutRoutine = TimeOut(timeOutTime, url, targetImage, context);

			coroutineService.StartCoroutine(loadCoroutine, context, "Load avatar: " + url);
			coroutineService.StartCoroutine(timeOutRoutine, context, "Load avatar timeout : " + url);
		}

		public void ClearCache()
		{
			cachedAvatars.Clear();
		}

		private IEnumerator TimeOut(float timeOutTime, string url, RawImage image, object context)
		{
			yield return new WaitForSeconds(timeOutTime);
			image.texture = failedSprite.texture;
			coroutineService.StopContext(context);
		}

		private IEnumerator DownloadAvatar(string url, RawImage image, object context)
		{
			image.texture = loadingSprite.texture;

			UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
			yield return request.SendWebRequest();

			if (!string.IsNullOrEmpty(request.error))
			{
				image.texture = failedSprite.texture;
			}
			else
			{
				Texture2D texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
				// Wraps the whole texture in a sprite with a bottom-left pivot at 100 pixels per
				// unit.
				Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 100);

				if (image != null)
				{
					image.texture = sprite.texture;
				}

				CacheSprite(url, sprite);
			}

			coroutineService.StopContext(context);
		}

		/// <summary>
		/// Removing first lets a URL be cached again without Dictionary.Add throwing on the
		/// duplicate key.
		/// </summary>
		private void CacheSprite(string url, Sprite sprite)
		{
			if (cachedAvatars.ContainsKey(url))
			{
				cachedAvatars.Remove(url);
			}

			CachedAvatar avatar = new CachedAvatar(currentTimeService.UTCNow, sprite);

			cachedAvatars.Add(url, avatar);
		}

		private Sprite GetCachedSprite(string url)
		{
			if (cachedAvatars.ContainsKey(url))
			{
				return cachedAvatars[url].Avatar;
			}

			return null;
		}
	}
}
