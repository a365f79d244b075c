/*
 * Wraps loading one Unity Resources asset of type T behind a handle that holds its path and, once
 * loaded, the asset. Load reads synchronously. A path of the form "folder|name" loads every T
 * under the folder and keeps the one whose name matches. LoadAsync starts a ResourceRequest, and
 * the Value getter picks up its asset lazily. The static ResourceHandle class creates a handle and
 * starts either kind of load in one call.
 */
using System;
using Telrotra.Utils.Logging;
using Object = UnityEngine.Object;
using ResourceRequest = UnityEngine.ResourceRequest;
using Resources = UnityEngine.Resources;
using Sprite = UnityEngine.Sprite;

namespace Telrotra.Utils.AssetHandling
{
    public class ResourceHandle<T> where T : Object
    {
        public readonly string Path;
        private T val;

        public T Value
        {
            get
            {
                // Once val is empty and the request holds an asset, the asset is copied into val,
                // so later reads no longer go through the request.
                if (val == null && request != null && request.asset != null)
                {
                    val = (T) request.asset;
                }
                return val;
            } 
            private set => val = value;
        }
        public bool IsValid => Value != null;
        /// <summary>
        /// IsLoading and LoadProgress read request directly, so they need LoadAsync to have run
        /// first; Load and the object constructor never set a request.
        /// </summary>
        public bool IsLoading => !request.isDone;
        public float LoadProgress => request.progress;

        private ResourceRequest request;
        
        public ResourceHandle(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Wraps an object already in hand; no request is created, so only Value and IsValid apply.
        /// </summary>
        public ResourceHandle(T handleObj)
        {
            Path = "";
            val = handleObj;
        }

        public void Load()
        {
            if (Path != null && Path.Contains("|"))
            {
                string[] pathComponents = Path.Split('|');

                // For "Icons|Star", assetPath is "Icons" and objName is "Star"; any text after a
                // second bar is ignored.
                string assetPath = pathComponents[0];
                string objName = pathComponents[1];
                
                var objs = Resources.LoadAll<T>(assetPath);
                foreach (var obj in objs)
                {
                    if (obj.name == objName)
                    {
                        Value = obj;
                        // The first object with a matching name wins; if none matches, Value keeps
                        // whatever it held before.
                        return;
                    }
                }
            }
            else
            {
                Value = Resources.Load<T>(Path);
            }
        }

        public void LoadAsync()
        {
            if (Path.Contains("|"))
            {
                LogUtil.Error("[Data]",this, "LoadAsync does not support sub-assets");
                return;
            }
            
            request = Resources.LoadAsync<T>(Path);
        }
        
        public void Unload()
        {
            if (Value != null)
            {
                if (Value is Sprite)
                {
                    // For a Sprite, its texture is unloaded as well as the sprite itself.
                    Resources.UnloadAsset((Value as Sprite).texture);
                }
                Resources.UnloadAsset(Value);
                Value = null;
                // Clearing request stops the Value getter from restoring the asset from a finished
                // async request.
                request = null;
            }
        }
    }
    
    public static class ResourceHandle
    {
        public static ResourceHandle<T> Load<T>(string path) where T : Object
        {
            var handle = new ResourceHandle<T>(path);
            handle.Load();
            return handle;
        }

        public static ResourceHandle<T> LoadAsync<T>(string path) where T : Object
        {
            var handle = new ResourceHandle<T>(path);
            handle.LoadAsync();
            return handle;
        }
    }
}
