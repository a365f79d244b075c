/*
 * Brings the loaded scene set in line with a requested lighting scene plus other scenes. A
 * coroutine unloads scenes that were not asked for, loads missing ones additively, makes the
 * lighting scene active and waits until every required scene is confirmed. Requests that arrive
 * while loading only overwrite the cached request; when the running routine finishes, it compares
 * the cache with what it loaded and runs again for the newest request. Only the outermost routine
 * clears IsCurrentlyLoading and raises OnDoneLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Optimisation;
using Telrotra.Utils.SceneLoading;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Turtles
{
    public class HighLevelSceneManagerService : IService
    {
        public event Action OnDoneLoading;

        public bool IsCurrentlyLoading { get; private set; }

        UnloadUnusedAssetsService unloadUnusedAssetsService;
        CoroutineService coroutineService;
        SceneLoadService sceneLoadService;

        /// <summary>
        /// Holds the latest request, written on every LoadScenesOfAction call even while a load is
        /// running, so the running routine can detect a newer request.
        /// </summary>
        string cachedLightingScene;
        string[] cachedOtherScenes;

        public HighLevelSceneManagerService(CoroutineService coroutineService, SceneLoadService sceneLoadService, UnloadUnusedAssetsService unloadUnusedAssetsService)
        {
            this.unloadUnusedAssetsService = unloadUnusedAssetsService;
            this.coroutineService = coroutineService;
            this.sceneLoadService = sceneLoadService;
        }

        public void LoadScenesOfAction(string lightingScene, string[] otherScenes)
        {
            cachedLightingScene = lightingScene;
            cachedOtherScenes = otherScenes;

            // The cache is updated before this check, so a request made during loading is picked
            // up by the running routine instead of starting a second one.
            if (IsCurrentlyLoading || HasAllTheRequiredScenes(lightingScene, otherScenes)) return;
            coroutineService.StopContext(this);
            coroutineService.StartCoroutine(LoadScenesOfActionRoutine(lightingScene, otherScenes, 0), this);
        }

        public bool HasAllTheRequiredScenes(string lightingScene, string[] otherScenes)
        {
            if (!IsCurrentlyLoading)
            {
                // Requires the lighting scene to be active and the loaded count to equal the other
                // scenes plus two: the lighting scene and one further scene. For two other scenes,
                // four must be loaded. The result is always false while loading.
                if (SceneManager.GetActiveScene().name == lightingScene && sceneLoadService.LoadedScenesCount == otherScenes.Length + 2)
                {
                    foreach (string sceneName in otherScenes)
                    {
                        if (!sceneLoadService.IsSceneLoaded(sceneName)) return false;
                    }
                    return true;
                }
            }

            return false;
        }

        IEnumerator LoadScenesOfActionRoutine(string lightingScene, string[] otherScenes, int depth)
        {
            IsCurrentlyLoading = true;

            // Unloading
            HashSet<string> requiredScenes = new HashSet<string>(otherScenes);
            requiredScenes.Add(lightingScene);

            // Iterates over a snapshot of the loaded list taken before any unload is requested.
            List<string> loadedScenesCopy = new List<string>(sceneLoadService.LoadedScenes);

            foreach (var scene in loadedScenesCopy)
            {
                if (requiredScenes.Contains(scene)) continue;
                
                if (SceneManager.GetActiveScene().name == scene)
                {
                    // Switch active scene before unload
                    SetSceneActive(SceneManager.GetSceneByName("MainScene"));
                    // Wait another frame for the lighting to update
                    yield return null;
                }

                Unload(scene);
            }

            // systemMemorySize is in megabytes, so devices reporting under 2500 also free unused
            // assets and wait 0.2 s before loading.
            if (SystemInfo.systemMemorySize < 2500)
            {
                yield return unloadUnusedAssetsService.UnloadRoutine(0.2f);
                yield return new WaitForSeconds(0.2f);
            }

            // Loading
            List<Scene> loadedConfimed = new List<Scene>();

            foreach (string scene in requiredScenes)
            {
                if (!sceneLoadService.IsSceneLoaded(scene))
                {
                    // Each scene reports through the callback, and the lighting scene becomes
                    // active as soon as it is in.
                    Load(scene, loadedScene =>
                    {
                        loadedConfimed.Add(loadedScene);

                        if (loadedScene.name == lightingScene)
                        {
                            SetSceneActive(loadedScene);
                        }
                    });

                }
                else
                {
                    loadedConfimed.Add(SceneManager.GetSceneByName(scene));

                    Scene loadedScene = SceneManager.GetSceneByName(scene);

                    if (loadedScene.name == lightingScene)
                    {
                        SetSceneActive(loadedScene);
                    }
                }
            }

            // Waits one frame at a time until every required scene, whether already loaded or
            // newly loaded, is in loadedConfimed. The HashSet has already removed duplicate names,
            // so the target count matches.
            do
            {
                yield return null;
            } while (loadedConfimed.Count < requiredScenes.Count);

            // Done loading, sanity check (will also trigger reload when found to have new cache is different)
            bool cacheChecksOut = lightingScene == cachedLightingScene
                && loadedConfimed.Count == requiredScenes.Count;

            // Sanity check if caches differ
            if (cacheChecksOut)
            {
                foreach (string sceneName in otherScenes)
                {
                    // Checks that each requested scene is in the cache, and below the reverse, so a
                    // cache with extra scenes fails.
                    cacheChecksOut = cacheChecksOut && (Array.IndexOf(cachedOtherScenes, sceneName) != -1);
                }
                foreach (string sceneName in cachedOtherScenes)
                {
                    cacheChecksOut = cacheChecksOut && (Array.IndexOf(otherScenes, sceneName) != -1);
                }
            }

            if (!cacheChecksOut)
            {
                // The nested routine at depth + 1 loads the newest cached request. It doesn't
                // clear IsCurrentlyLoading, so the flag stays set until this outer level ends.
                yield return LoadScenesOfActionRoutine(cachedLightingScene, cachedOtherScenes, depth + 1);
            }

            if (depth == 0)
            {
                IsCurrentlyLoading = false;
                OnDoneLoading?.Invoke();
            }
        }

        void SetSceneActive(Scene scene)
        {
            SceneManager.SetActiveScene(scene);
        }

        void Load(string sceneToLoad, Action<Scene> onCompleteCallback = null)
        {
            sceneLoadService.LoadSceneAdditive(sceneToLoad, this, onCompleteCallback);
        }

        void Unload(string scene, Action onCompleteCallback = null)
        {
            // MainScene is never unloaded; the routine uses it as the fallback active scene.
            if (scene != "MainScene")
            {
                sceneLoadService.TryUnloadScene(scene, this, true, () =>
                {
                    onCompleteCallback?.Invoke();
                });
            }
        }
    }
}
