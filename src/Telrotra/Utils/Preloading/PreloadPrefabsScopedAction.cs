/*
 * Preloads a configured set of prefabs into a named scope when the state action starts, and
 * unloads that scope once every action using it has stopped. Each start increments a per-scope
 * counter and passes each entry's prefab and minimum amount to PreloadPrefabsService. Each stop
 * decrements the counter. InjectDependencies must run before any start or stop, because the
 * service field is used without a check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Preloading
{
  /// <summary>
  /// Scoped action that will preload the supplied prefabs when the action starts, and
  /// unload them when it stops. 
  /// </summary>
  public class PreloadPrefabsScopedAction : ScopedStateAction<PreloadPrefabsScopedAction>
  {
    [Serializable]
    public class PreloadPrefabConfig
    {
      [GuidResource(typeof(GameObject))]
      public string Prefab;
      [Range(1, int.MaxValue)]
      public int MinAmount = 1;
    }

    [SerializeField] private PreloadPrefabConfig[] prefabs;
    [SerializeField] string scope;
    
    [Tooltip("If you spawn a layer from this state and need the preloaded prefabs in there "
      + "then you need to ensurethe preloading occurs before that, make sure this is on and "
      + "this action is higher than the spawn layer"
      + "action. The downside is you might get a performance spike during transitions.")]
    [SerializeField] bool performDuringMoveIn = false;

    PreloadPrefabsService preloadPrefabsService;
    /// <summary>
    /// Counts active starts per scope across every action routed through this instance, so a scope
    /// is unloaded only when its last user stops.
    /// </summary>
    Dictionary<string, int> contextCount = new();


    public void InjectDependencies(PreloadPrefabsService preloadPrefabsService)
    {
      this.preloadPrefabsService = preloadPrefabsService;
    }
      
    protected override void OnActionStartingWhileInScope(PreloadPrefabsScopedAction action, Action onCompleteCallback) 
    {
      base.OnActionStartingWhileInScope(action, onCompleteCallback);

      // This instance's flag chooses the timing, while the scope and prefabs come from the action
      // argument.
      if (performDuringMoveIn)
      {
        PreloadPrefabs(action);
      }
    }

    protected override void OnActionStartedWhileInScope(PreloadPrefabsScopedAction action)
    {
      base.OnActionStartedWhileInScope(action);

      if (!performDuringMoveIn)
      {
        PreloadPrefabs(action);
      }
    }

    void PreloadPrefabs(PreloadPrefabsScopedAction action)
    {
      // The first start for a scope creates the counter at 1.
      if (!contextCount.ContainsKey(action.scope))
      {
        contextCount.Add(action.scope, 1);
      }
      else
      {
        contextCount[action.scope]++;
      }

      foreach (var prefab in action.prefabs)
      {
        preloadPrefabsService.PreloadPrefab(prefab.Prefab, prefab.MinAmount, action.scope);
      }
    }

    protected override void OnActionStoppedWhileInScope(PreloadPrefabsScopedAction action)
    {
      base.OnActionStoppedWhileInScope(action);
      // A stop for a scope that never started is ignored.
      if (contextCount.ContainsKey(action.scope))
      {
        contextCount[action.scope]--;

        // Example: two actions with scope "A" start, so the count is 2. The first stop leaves 1
        // and the second reaches 0, which unloads "A". The key stays at 0, so a later start counts
        // up from there again.
        if (contextCount[action.scope] == 0)
        {
          preloadPrefabsService.UnloadForContext(action.scope);
        }
      }
    }
  }
}
