/*
 * Tracks asynchronous scene loads and unloads by name and reports completion through callbacks.
 * Each started operation is stored with its callback list and polled on every UnityCallbackService
 * update. When an operation is done, its entry is removed and its callbacks run. Additive loads
 * can register context objects, and an unload that respects contexts proceeds only after the last
 * context is removed. Unloads requested while a scene is still loading are queued and replayed
 * when the load finishes, provided no context remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Services;
using UnityEngine.SceneManagement;
using AsyncOperation = UnityEngine.AsyncOperation;

namespace Telrotra.Utils.SceneLoading
{
  public class SceneLoadService : IBootstrapService
  {
    public IEnumerable<AsyncOperation> CurrentAsyncOperations =>
      loadProgress.Select(lp => lp.Value.Operation);

    public IEnumerable<string> LoadedScenes
    {
      // Exposes the internal list itself rather than a copy, so it changes as scenes load and
      // unload.
      get { return loadedScenes; }
    }

    public int LoadedScenesCount
    {
      get { return loadedScenes.Count; }
    }

    Dictionary<string, LoadProgress> loadProgress = new();
    Dictionary<string, UnloadProgress> unloadProgress = new();

    /// <summary>
    /// Holds the context objects keeping each scene loaded; context-aware unloads proceed only when
    /// a scene's list empties.
    /// </summary>
    Dictionary<string, List<object>> sceneLoadContexts = new();
    List<string> loadedScenes = new();
    /// <summary>
    /// Holds completion callbacks of unloads requested while the scene was loading.
    /// </summary>
    Dictionary<string, List<Action>> queuedUnloads = new();
    public SceneLoadService(UnityCallbackService callbackService)
    {
      callbackService.UpdateEvent += OnUpdateEvent;

      // Seeds the list with the scene already open, so an additive load of it completes
      // immediately.
      loadedScenes.Add(SceneManager.GetActiveScene().name);
    }

    public void LoadScene(string sceneName, object context = null,
      Action<Scene> onCompleteCallback = null)
    {
      if (loadProgress.ContainsKey(sceneName))
      {
        throw new InvalidOperationException(
          "Attempting to load the same scene twice before it has finished loading!");
      }

      // Clean up when we LoadScene, we no longer have any contexts
      loadedScenes.Clear(); // This is checked to determine if we should load or not
      // Queued unloads for this scene are dropped so they are not replayed when this load
      // completes.
      queuedUnloads.Remove(sceneName);
      sceneLoadContexts.Clear();

      if (context != null)
      {
        sceneLoadContexts.Add(sceneName, new List<object> {context});
      }

      // The completion lambda is the first callback in the list, so loadedScenes is updated before
      // onCompleteCallback runs.
      loadProgress.Add(sceneName, new LoadProgress(
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single),
        sceneName, (scene) =>
        {
          loadedScenes.Add(sceneName);

          if (queuedUnloads.ContainsKey(sceneName))
          {
            // Queued unloads are replayed only when no context claims the scene, and the queue is
            // cleared either way. The update loop has already removed the scene from loadProgress
            // by then, so TryUnloadScene starts a real unload instead of queuing again.
            if (!sceneLoadContexts.ContainsKey(sceneName))
            {
              foreach (var callback in queuedUnloads[sceneName])
              {
                TryUnloadScene(sceneName, null, true, callback);
              }
            }

            queuedUnloads.Remove(sceneName);
          }
        }));
      loadProgress[sceneName].Callbacks.Add(onCompleteCallback);
    }

    public void LoadSceneAdditive(string sceneName, object context = null,
      Action<Scene> onCompleteCallback = null)
    {
      if (context != null)
      {
        if (!sceneLoadContexts.ContainsKey(sceneName))
        {
          sceneLoadContexts.Add(sceneName, new List<object> {context});
        }
        else
        {
          sceneLoadContexts[sceneName].Add(context);
        }
      }
      else
      {
        // A load without a context cancels any unload queued while the scene was loading.
        queuedUnloads.Remove(sceneName);
      }

      // If the scene has already finished loading 
      if (loadedScenes.Contains(sceneName))
      {
        // Runs synchronously, before this method returns.
        onCompleteCallback?.Invoke(SceneManager.GetSceneByName(sceneName));
        return;
      }

      // We're already loading it, so just add our context and our callback
      if (loadProgress.ContainsKey(sceneName))
      {
        // The context was already recorded above, so a second caller only adds its callback to the
        // pending load.
        loadProgress[sceneName].Callbacks.Add(onCompleteCallback);
        return;
      }

      var progress = new LoadProgress(
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive),
        sceneName, (scene) =>
        {
          loadedScenes.Add(sceneName);

          if (queuedUnloads.ContainsKey(sceneName))
          {
            if (!sceneLoadContexts.ContainsKey(sceneName))
            {
              foreach (var callback in queuedUnloads[sceneName])
              {
                TryUnloadScene(sceneName, null, true, callback);
              }
            }

            queuedUnloads.Remove(sceneName);
          }
        });
      loadProgress.Add(sceneName, progress);
      progress.Callbacks.Add(onCompleteCallback);
    }

    public bool TryUnloadScene(string sceneName, object context, bool ignoreContexts = true,
      Action onCompleteCallback = null)
    {
      // The active scene is never unloaded; at most the caller's context is dropped.
      if (SceneManager.GetActiveScene().name == sceneName)
      {
        if (context != null && sceneLoadContexts.ContainsKey(sceneName))
        {
          sceneLoadContexts[sceneName].Remove(context);
        }

        return false;
      }

      // We can only check/remove contexts if we're not ignoring them
      if (ignoreContexts)
      {
        // Discards all contexts, so other holders no longer keep the scene loaded.
        sceneLoadContexts.Remove(sceneName);
      }
      else if (sceneLoadContexts.ContainsKey(sceneName))
      {
        // Example: with contexts [a, b], removing a leaves one, so false is returned and the scene
        // stays. Removing b later empties the list and the unload continues.
        sceneLoadContexts[sceneName].Remove(context);
        if (sceneLoadContexts[sceneName].Count == 0)
        {
          sceneLoadContexts.Remove(sceneName);
        }
        else
        {
          return false;
        }
      }

      // If the scene never got loaded and is not currently loading or unloading 
      if (!loadedScenes.Contains(sceneName)
        && !unloadProgress.ContainsKey(sceneName)
        && !loadProgress.ContainsKey(sceneName))
      {
        // Nothing is left to unload, so the callback runs now and false reports that no operation
        // was started.
        onCompleteCallback?.Invoke();
        return false;
      }

      // Queue the unload so it will attempt to Unload when the scene loads
      if (loadProgress.ContainsKey(sceneName))
      {
        // The request is replayed with ignoreContexts true once loading completes, and false is
        // returned for now.
        if (!queuedUnloads.ContainsKey(sceneName))
        {
          queuedUnloads.Add(sceneName, new List<Action> {onCompleteCallback});
        }
        else
        {
          queuedUnloads[sceneName].Add(onCompleteCallback);
        }

        return false;
      }

      // If we're already unloading the scene, add a callback
      if (unloadProgress.ContainsKey(sceneName))
      {
        // An unload already in progress counts as success; the caller's callback joins it.
        unloadProgress[sceneName].Callbacks.Add(onCompleteCallback);
        return true;
      }

      // Otherwise start the unloading
      var progress = new UnloadProgress(
        SceneManager.UnloadSceneAsync(sceneName), () => { loadedScenes.Remove(sceneName); });
      // The first callback removes the name from loadedScenes, so IsSceneLoaded stays true until
      // the unload operation is done.
      unloadProgress.Add(sceneName, progress);
      progress.Callbacks.Add(onCompleteCallback);

      return true;
    }

    public bool IsSceneLoaded(string sceneName)
    {
      return loadedScenes.Contains(sceneName);
    }

    public bool IsSceneLoading(string sceneName)
    {
      return loadProgress.ContainsKey(sceneName);
    }

    public bool IsSceneLoading()
    {
      return loadProgress.Count > 0;
    }

    public bool IsSceneUnloaded(string sceneName)
    {
      return !loadedScenes.Contains(sceneName)
        && !IsSceneUnloading(sceneName);
    }

    public bool IsSceneUnloading(string sceneName)
    {
      return unloadProgress.ContainsKey(sceneName);
    }

    public bool IsSceneUnloading()
    {
      return unloadProgress.Count > 0;
    }

    void OnUpdateEvent()
    {
      // Loads are settled before unloads on each update.
      UpdateLoadProgress(loadProgress);
      UpdateUnloadProgress(unloadProgress);
    }

    void UpdateLoadProgress(Dictionary<string, LoadProgress> loadProgressDict)
    {
      // Keys are gathered first because a Dictionary cannot be modified while it is enumerated.
      var progressToRemove = new List<string>();

      foreach (var scene in loadProgressDict)
      {
        if (scene.Value.Operation.isDone)
        {
          progressToRemove.Add(scene.Key);
        }
      }

      foreach (var scene in progressToRemove)
      {
        var progress = loadProgressDict[scene];
        // The entry is removed before its callbacks run, so a callback sees the scene as no longer
        // loading and can unload or reload it.
        loadProgressDict.Remove(scene);

        foreach (var cb in progress.Callbacks)
        {
          cb?.Invoke(SceneManager.GetSceneByName(progress.SceneName));
        }
      }
    }

    void UpdateUnloadProgress(Dictionary<string, UnloadProgress> loadProgressDict)
    {
      var progressToRemove = new List<string>();

      foreach (var scene in loadProgressDict)
      {
        if (scene.Value.Operation.isDone)
        {
          progressToRemove.Add(scene.Key);
        }
      }

      foreach (var scene in progressToRemove)
      {
        var progress = loadProgressDict[scene];
        loadProgressDict.Remove(scene);

        foreach (var cb in progress.Callbacks)
        {
          cb?.Invoke();
        }
      }
    }

    /// <summary>
    /// Pending load: the operation, the name used to look up the Scene, and callbacks whose first
    /// entry is the service's own bookkeeping.
    /// </summary>
    class LoadProgress
    {
      public readonly string SceneName;
      public readonly AsyncOperation Operation;
      public readonly List<Action<Scene>> Callbacks;

      public LoadProgress(AsyncOperation operation, string sceneName, Action<Scene> callback)
      {
        Operation = operation;
        SceneName = sceneName;
        Callbacks = new List<Action<Scene>>();
        Callbacks.Add(callback);
      }
    }

    class UnloadProgress
    {
      public readonly AsyncOperation Operation;
      public readonly List<Action> Callbacks;

      public UnloadProgress(AsyncOperation operation, Action callback)
      {
        Operation = operation;
        Callbacks = new List<Action>();
        Callbacks.Add(callback);
      }
    }
  }
}
