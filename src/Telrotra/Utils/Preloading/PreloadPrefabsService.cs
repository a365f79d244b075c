using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Preloading
{
  /// <summary>
  /// Keeps inactive instances of prefabs, named by GUID, ready for the spawn actions to take, so a
  /// transition does not pay for instantiating them. Each scope asks for a minimum number per
  /// prefab; a prefab keeps as many instances as the largest request of the scopes still loaded,
  /// and the spare ones are destroyed when a scope unloads. An instance that is taken belongs to
  /// whoever took it.
  /// </summary>
  public class PreloadPrefabsService : IService
  {
    // Instances waiting to be taken, by prefab GUID, oldest first.
    readonly Dictionary<string, List<GameObject>> preloaded = new Dictionary<string, List<GameObject>>();
    // The amount each scope asked for, by scope and prefab GUID.
    readonly Dictionary<string, Dictionary<string, int>> requests = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// Makes sure at least minAmount instances of the prefab wait to be taken while scope is
    /// loaded. Asking again in a scope raises its amount, never lowers it.
    /// </summary>
    public void PreloadPrefab(string prefabGuid, int minAmount, string scope)
    {
      Dictionary<string, int> scopeRequests;
      if (!requests.TryGetValue(scope, out scopeRequests))
      {
        scopeRequests = new Dictionary<string, int>();
        requests[scope] = scopeRequests;
      }
      int requested;
      scopeRequests.TryGetValue(prefabGuid, out requested);
      scopeRequests[prefabGuid] = Mathf.Max(requested, minAmount);

      GameObject prefab = prefabGuid.LoadGUIDIfAvailable<GameObject>();
      if (prefab == null)
      {
        LogUtil.Error("[System]", this, "Cannot preload prefab " + prefabGuid + " for scope " + scope + ": the GUID does not resolve to a GameObject.");
        return;
      }

      List<GameObject> instances = GetInstances(prefabGuid);
      int required = RequiredAmount(prefabGuid);
      while (instances.Count < required)
      {
        instances.Add(CreateInstance(prefab));
      }
    }

    /// <summary>
    /// Drops the requests of scope and destroys the instances no other scope still needs.
    /// Instances already taken are left alone.
    /// </summary>
    public void UnloadForContext(string scope)
    {
      Dictionary<string, int> scopeRequests;
      if (!requests.TryGetValue(scope, out scopeRequests))
      {
        return;
      }
      requests.Remove(scope);

      foreach (string guid in scopeRequests.Keys)
      {
        List<GameObject> instances = GetInstances(guid);
        int required = RequiredAmount(guid);
        while (instances.Count > required)
        {
          GameObject spare = instances[instances.Count - 1];
          instances.RemoveAt(instances.Count - 1);
          if (spare != null)
          {
            Object.Destroy(spare);
          }
        }
        if (instances.Count == 0)
        {
          preloaded.Remove(guid);
        }
      }
    }

    /// <summary>
    /// Hands over a waiting instance of the prefab, still inactive and kept across scene loads,
    /// or null when none waits.
    /// </summary>
    public GameObject GetPreloadedInstance(string guid)
    {
      List<GameObject> instances;
      if (!preloaded.TryGetValue(guid, out instances))
      {
        return null;
      }

      while (instances.Count > 0)
      {
        GameObject instance = instances[0];
        instances.RemoveAt(0);
        // An instance destroyed with its scene or by hand is skipped.
        if (instance != null)
        {
          return instance;
        }
      }
      return null;
    }

    List<GameObject> GetInstances(string guid)
    {
      List<GameObject> instances;
      if (!preloaded.TryGetValue(guid, out instances))
      {
        instances = new List<GameObject>();
        preloaded[guid] = instances;
      }
      instances.RemoveAll(instance => instance == null);
      return instances;
    }

    int RequiredAmount(string guid)
    {
      int required = 0;
      foreach (Dictionary<string, int> scopeRequests in requests.Values)
      {
        int amount;
        if (scopeRequests.TryGetValue(guid, out amount))
        {
          required = Mathf.Max(required, amount);
        }
      }
      return required;
    }

    /// <summary>
    /// The copy is made from the prefab while it is inactive, so none of its components wake
    /// before the spawn action has injected them.
    /// </summary>
    static GameObject CreateInstance(GameObject prefab)
    {
      bool wasActive = prefab.activeSelf;
      prefab.SetActive(false);
      GameObject instance = Object.Instantiate(prefab);
      prefab.SetActive(wasActive);
      instance.name = prefab.name;
      Object.DontDestroyOnLoad(instance);
      return instance;
    }
  }
}
