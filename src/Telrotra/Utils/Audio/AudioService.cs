/*
 * Keeps one live AudioImpl for each context object by loading templates from Resources, cloning
 * them, and binding each clone to a new GameObject that carries a ChanneledAudio. Loaded templates
 * are cached by path, either ahead of time through CachePath or on first use. The constructor
 * hooks Update to the callback service, and each frame it ticks every spawned instance and tears
 * down those that report ReadyForCleanup. The service also stores named float parameters and
 * forwards named events as UIAudioEvent through GlobalEvents.
 */
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Logging;
using Telrotra.Utils.UI;

namespace Telrotra.Utils.Audio
{    
    public class AudioService : IService, IUpdatable
    {
		/// <summary>
		/// Maps a resource path to its loaded template. An entry is added only when a load
		/// succeeds, so a missing path is loaded again on every request.
		/// </summary>
		private readonly Dictionary<string, AudioImpl> implPathCache = new Dictionary<string, AudioImpl>();

        /// <summary>
        /// Context objects serve as dictionary keys, so a null context throws on lookup.
        /// </summary>
        private readonly Dictionary<object, AudioImpl> spawnedAudioImpls;
        private readonly GlobalEvents globalEvents;
        private readonly Dictionary<string, float> globalParameters;

        public AudioService(ICallbackService unityCallbackService, GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
            unityCallbackService.UpdateEvent += Update;
            spawnedAudioImpls = new Dictionary<object, AudioImpl>();
            globalParameters = new Dictionary<string, float>();
		}

        public void Dispose()
        {
            foreach (var spawnedAudioImpl in spawnedAudioImpls)
            {
                Destroy(spawnedAudioImpl.Value);
            }

            spawnedAudioImpls.Clear();
        }

        public void ClearPathCache()
        {
			implPathCache.Clear();
        }

        public void CachePath(string path)
        {
            if (implPathCache.ContainsKey(path))
            {
                return;
            }

            AudioImpl impl = UnityEngine.Resources.Load(path) as AudioImpl;
            if (impl == null)
            {
                LogUtil.Error("[Audio]", this, $"Did not find AudioImpl resource '{path}'");
                return;
            }

            implPathCache.Add(path, impl);
		}

        public void PostEvent(string eventName, object context = null)
        {
            globalEvents.Invoke(new UIAudioEvent(eventName, 0.0f, context));
        }

        public void SetParameter(string parameter, float value, object context = null)
        {
            // Parameters are keyed by name only, the context argument does not affect the store,
            // and a later call overwrites an earlier value.
            globalParameters[parameter] = value;
        }

        public float GetParameter(string parameter, object context = null)
        {
            if (globalParameters.ContainsKey(parameter))
            {
                return globalParameters[parameter];
            }

            throw new KeyNotFoundException($"Did not find parameter with key '{parameter}' in the global parameter list.");
        }

        public AudioImpl GetOrCreate(AudioImpl audioImplementation, object context)
        {
            return GetOrCreateInternal(audioImplementation.name, context);
        }

        public AudioImpl GetOrCreate(string assetName)
        {
            // The asset name doubles as the context, so every call with the same name shares one
            // instance.
            return GetOrCreateInternal(assetName, assetName);
        }

        public AudioImpl GetOrCreate(string assetName, object context)
        {
            return GetOrCreateInternal(assetName, context);
        }

        public AudioImpl GetOrCreate(string assetName, object context, string folder)
        {
            return GetOrCreateInternal(assetName, context, folder);
		}

        private AudioImpl GetOrCreateInternal(string assetName, object context, string folder = "Audio")
        {
            return HasContext(context) ? spawnedAudioImpls[context] : Create(assetName, context, folder);
        }

        public void Update()
        {
            // Keys are gathered and removed after the loop because changing a Dictionary while
            // enumerating it throws.
            List<object> destroyed = new List<object>();
            foreach (var spawnedAudio in spawnedAudioImpls)
            {
                spawnedAudio.Value.Update();
                
                var audioImpl = spawnedAudio.Value;
                if (audioImpl.ReadyForCleanup)
                {
                    Destroy(audioImpl);
                    destroyed.Add(spawnedAudio.Key);
                }
            }

            foreach (object key in destroyed)
            {
                spawnedAudioImpls.Remove(key);
            }
        }

        private bool HasContext(object context)
        {
            // The second check uses UnityEngine.Object's bool conversion, which is false once the
            // object has been destroyed, so a stale entry leads to a new instance being created
            // and overwriting it.
            return spawnedAudioImpls.ContainsKey(context) && spawnedAudioImpls[context];
        }

        private AudioImpl Create(string assetName, object context, string folder = "Audio")
        {
            string displayName = context is UnityEngine.Object o ? o.name :
                                 context is string s ? s :
                                                       context.GetType().Name;

            UnityEngine.GameObject gameObject = new UnityEngine.GameObject($"[Audio] {displayName}");
            ChanneledAudio channeledAudio = gameObject.AddComponent<ChanneledAudio>();

            string path = $"{folder}/{assetName}";
            if (!TryGetImplFromPath(path, out AudioImpl impl))
            {
                LogUtil.Error("[Audio]", this, $"Did not find AudioImpl resource '{path}'");
                return null;
            }

            // The template is cloned so that each context gets its own state and the cached asset
            // is left untouched; when the lookup fails, the caller receives null instead.
            AudioImpl audioImpl = UnityEngine.Object.Instantiate(impl);
            audioImpl.Init(channeledAudio, context);
            spawnedAudioImpls[context] = audioImpl;

            return audioImpl;
        }

        private void Destroy(AudioImpl audioImpl)
        {
            // OnCleanup runs before any object is scheduled for destruction; then the whole root
            // hierarchy above the ChanneledAudio is destroyed along with the clone.
            audioImpl.OnCleanup();
            UnityEngine.Object.Destroy(audioImpl.ChanneledAudio.transform.root.gameObject);
            UnityEngine.Object.Destroy(audioImpl);
        }

		private bool TryGetImplFromPath(string path, out AudioImpl audioImpl)
		{
			if (implPathCache.ContainsKey(path))
			{
				audioImpl = implPathCache[path];
			}
			else
			{
				audioImpl = UnityEngine.Resources.Load(path) as AudioImpl;
				if (audioImpl == null)
				{
					return false;
				}

				implPathCache.Add(path, audioImpl);
			}

			return true;
		}
	}
}
