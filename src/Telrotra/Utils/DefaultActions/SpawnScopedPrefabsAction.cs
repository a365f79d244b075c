/*
 * Spawns prefabs, listed by GUID directly and through PrefabSets with per-platform overrides, into
 * one anchored context shared by every instance of this action. AddScopeObjects receives Spawn and
 * Keep as callbacks, and RemoveScope receives Destroy. The required order is: OnStateWillStart
 * adds the anchor and registers the requested GUIDs; OnStateStarting spawns or keeps objects and
 * runs their intro interactors; OnStateStopping releases the scope and runs outro interactors on
 * objects leaving it; OnStateStopped destroys those objects. When the last anchor leaves,
 * OnStateStopped also clears the shared context and disposes the injector. Each object's cameras
 * get a depth from the layer depth plus the order in which the objects arrived.
 */
using Telrotra.Utils.Logging;
using System;
using UnityEngine;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Preloading;
using System.Linq;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.ObjectContext;
using Telrotra.Utils.Platforms;
using Telrotra.Utils.Pooling;
using Telrotra.Utils.Prefab;



namespace Telrotra.Utils.DefaultActions
{
	public class SpawnScopedPrefabsAction : StateAction, IInjectorInteractor
	{
		[Serializable]
		public class PlatformOverride
		{
			[SerializeField]
			public Platform platform;
			[GuidResource(typeof(PrefabSet))]
			[SerializeField]
			public List<string> PrefabSets;
			[GuidResource(typeof(GameObject))]
			[SerializeField]
			public List<string> Prefabs;
		}
		[GuidResource(typeof(PrefabSet))]
		[SerializeField]
		private List<string> prefabSets;
		[GuidResource(typeof(GameObject))]
		[SerializeField]
		private List<string> prefabs;
		[Tooltip("Can the state continue while this is not done transitioning in?")]
		[SerializeField]
		bool skipIntroWait;
		[Tooltip("Can the state continue while this is not done transitioning out?")]
		[SerializeField]
		bool skipOutroWait;
		[SerializeField] List<PlatformOverride> platformOverrides;
		protected InterfaceInjectorHandle injector;
		protected SpawnService spawnService;
		protected ScopedGameObjectManager scopedGameObjectManager;
		PreloadPrefabsService preloadPrefabsService;
		/// <summary>
		/// Running index of the objects spawned or kept during the current start; it is reset in
		/// OnStateStarting and gives each object's cameras its own depth.
		/// </summary>
		protected int count = 0;
		protected AnchoredContext scope = null;
		protected LayerActivator stateActivator;

		private List<KeyValuePair<string, GameObject>> spawnedGUIDGameObjectKVPs = new List<KeyValuePair<string, GameObject>>();
		private List<KeyValuePair<string, GameObject>> keptGUIDGameObjectKVPs = new List<KeyValuePair<string, GameObject>>();
		bool isTransitioningOut;
		/// <summary>
		/// Instances whose destruction waits until the outro transition has finished.
		/// </summary>
		List<GameObject> deferredDestroyFromContextObjects = new List<GameObject>();
		public void RegisterInjector(InterfaceInjectorHandle injector)
		{
			this.injector = injector;
		}

		public void InjectDependencies(LayerActivator activator, AnchoredContextManager anchoredContextManager, SpawnService spawnService,  ScopedGameObjectManager scopedGameObjectManager, PreloadPrefabsService preloadPrefabsService)
		{
			this.stateActivator = activator;
			this.spawnService = spawnService;
			this.scopedGameObjectManager = scopedGameObjectManager;
			this.preloadPrefabsService = preloadPrefabsService;

			// The context is keyed by this class's type, so all SpawnScopedPrefabsAction instances
			// share one scope and anchor onto it.
			this.scope = anchoredContextManager.GetOrCreateUniqueAnchoredContext(typeof(SpawnScopedPrefabsAction));
		}

		protected override void OnStateWillStart()
		{
			base.OnStateWillStart();
			this.scope.AddAnchor(this);
			this.scopedGameObjectManager.AddScopeWithoutCreatingObjects(this, GetRequestedObjects());
		}
		
		protected override void OnStateStarting(Action onCompleteCallback)
		{
			// Passing null keeps the base from completing the start; completion comes from the
			// intro interactors, or at once when skipIntroWait is set.
			base.OnStateStarting(null); //pass null to avoid triggering the base callback

			this.count = 0;

			this.scopedGameObjectManager.AddScopeObjects(this, GetRequestedObjects(), Spawn, Keep);

			// With skipIntroWait the interactors get an empty callback, and the state completes
			// immediately below.
			SpawnUniquePrefabsBase.InteractWithObjects(this, GetInteractingObjectsToMoveIn(), true, skipIntroWait ? delegate { } : onCompleteCallback);
			if (skipIntroWait) {
				onCompleteCallback();
			}
		}

		protected override void OnStateStopping(Action onCompleteCallback)
		{
			base.OnStateStopping(null);
			isTransitioningOut = true;
			this.scopedGameObjectManager.RemoveScopeWithoutDestroyingObjects(this);


			// isTransitioningOut is cleared before onCompleteCallback, so when the state waits,
			// Destroy calls from OnStateStopped destroy at once. With skipOutroWait the state may
			// already be STOPPED here; its deferred instances are destroyed now instead.
			System.Action transitionOutDone = () =>
			{
				isTransitioningOut = false;
				if (!skipOutroWait)
				{
					onCompleteCallback();
				}
				else if (this.State == StateActionState.STOPPED)
				{
					foreach (var deferredDestroy in deferredDestroyFromContextObjects)
					{
						OnDestroySpawnedInstance(deferredDestroy);
					}
					deferredDestroyFromContextObjects.Clear();
				}
			};

			SpawnUniquePrefabsBase.InteractWithObjects(this, GetInteractingObjectsToMoveOut(), false, transitionOutDone);
			if (skipOutroWait) {
				onCompleteCallback();
			}
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
			
			// Destroy is the callback for objects leaving scope and defers them while the outro is
			// still running.
			this.scopedGameObjectManager.RemoveScope(this, Destroy);
			this.scope.RemoveAnchor(this);
			// Other actions still anchored to the shared scope keep it alive; only the last one to
			// leave clears the spawn and injector contexts.
			if (this.scope.NumAnchors > 0) 
			{
				return;
			}
			
			if (this.spawnService != null)
	        {
				this.spawnService.ClearContext(this.scope, OnDestroySpawnedInstance);
	        }

			if (this.injector.Target != null)
			{
				this.injector.ClearContext(this.scope);
			}

			this.injector.Dispose();

	        this.spawnService = null;
			this.stateActivator = null;
		}

		protected List<string> GetRequestedObjects()
		{
			// Each matching override replaces the serialized lists on the instance itself, so when
			// several overrides match, the last one wins and the change persists for later calls.
			for (int i = 0; i < platformOverrides.Count; i++)
			{
				if(PlatformIdentifier.Is(platformOverrides[i].platform)) { 
					prefabSets = platformOverrides[i].PrefabSets;
					prefabs = platformOverrides[i].Prefabs;
				}
			}

			// Direct prefabs come first, then the contents of each PrefabSet that loads; sets that
			// fail to load are skipped, and duplicates are not removed.
			List<string> prefabsList = new List<string>(prefabs);
			for (int i = 0; i < prefabSets.Count; i++)
			{
				PrefabSet prefabSet = prefabSets[i].LoadGUIDIfAvailable<PrefabSet>();
				if (prefabSet != null)
				{
					prefabsList.AddRange(prefabSet.Prefabs);
				}
			}

			return prefabsList;
		}

		void Keep(string guid)
		{
			if (IsPrefabDefined(guid) == false)
			{
				return;
			}
	        
	        GameObject passedOrig = guid.LoadGUIDIfAvailable<GameObject>();

			// A GUID that fails to load still advances count, while a loaded prefab with no
			// instance in the context does not.
			if (passedOrig != null)
	        {
		        GameObject obj = this.spawnService.GetInstanceFromContext(scope, passedOrig);
				if( obj )
				{
					keptGUIDGameObjectKVPs.Add(new KeyValuePair<string,GameObject>(guid, obj));

					foreach (Camera cam in obj.GetComponentsInChildren<Camera>())
					{
						// Depth is the layer depth times ten plus the running index; for example,
						// layer depth 2 with count 3 gives 23. Only cameras that are already
						// active are found here.
						cam.depth = this.stateActivator.Depth * 10 + this.count;
					}

					count++;
				}
			}
			else 
			{
				count++;
			}
		}

		protected virtual void Destroy(string obj) {
			GameObject passedOrig = obj.LoadGUIDIfAvailable<GameObject>();
			if (passedOrig == null) {
				return;
			}
			GameObject instance = this.spawnService.GetInstanceFromContext(scope, passedOrig);
			if (instance == null) {
				return;
			}
			//Remove from context manually rather than allowing SpawnService to do it via DestroyFromContext, so we can do it while the injector is running if we are transitioning out
			this.injector.RemoveFromContext(scope, instance);
		
			if (isTransitioningOut)
			{
				//to avoid objects disappearing during injection we will postpone destroying until the transition out is done
				this.spawnService.DestroyFromContext(scope, passedOrig, target => { });
				deferredDestroyFromContextObjects.Add(instance);
			}
			else
			{
				this.spawnService.DestroyFromContext(scope, passedOrig, OnDestroySpawnedInstance);
			}
		}

		private void OnDestroySpawnedInstance(GameObject instanceToDestroy)
		{
			// Poolable instances are returned to their pool instead of being destroyed.
			var poolable = instanceToDestroy.GetComponent<IPoolableObject>();
			if (poolable != null)
			{
				poolable.ReturnToPool();
			}
			else
			{
				GameObject.Destroy(instanceToDestroy);	
			}
		}

		protected virtual void Spawn(string guid)
		{
			GameObject passedOrig = guid.LoadGUIDIfAvailable<GameObject>();
			if (passedOrig == null)
			{
				return;
			}
			// SpawnUnique gets SpawnFunction as the factory and PostSpawn as the hook after
			// spawning.
			this.spawnService.SpawnUnique(this.scope, passedOrig, PostSpawn, (GameObject pref) =>
				{
					return this.SpawnFunction(pref, guid);
				});
		}

		protected virtual GameObject SpawnFunction(GameObject passedPrefab, string guid)
		{
			bool wasActive = passedPrefab.activeSelf;
			
			GameObject toSpawn = null;
			// The prefab is deactivated so the new instance starts inactive and its Awake and
			// OnEnable wait until after injection; both are then restored to the prefab's original
			// active state. A preloaded instance for the GUID is used when one is available.
			passedPrefab.SetActive(false);
			toSpawn = this.preloadPrefabsService.GetPreloadedInstance(guid) ?? this.Instantiate(passedPrefab);
			
			// Only root objects can be marked DontDestroyOnLoad; marked objects survive scene
			// loads.
			if (toSpawn.transform.parent == null)
			{
				GameObject.DontDestroyOnLoad(toSpawn);
			}

			this.injector.InjectForContext(this.scope, toSpawn);

			// Unlike Keep, this also renumbers cameras that are inactive.
			foreach (Camera cam in toSpawn.GetComponentsInChildren<Camera>(true))
			{
				cam.depth = this.stateActivator.Depth * 10 + this.count;
			}

			passedPrefab.SetActive(wasActive);
			toSpawn.SetActive(wasActive);

			this.count++;
			// The recorded pairs are what the intro and outro interactor lookups search.
			this.spawnedGUIDGameObjectKVPs.Add(new KeyValuePair<string, GameObject>(guid, toSpawn));
			return toSpawn;
		}

		protected virtual GameObject Instantiate(GameObject passedPrefab)
		{
			return GameObject.Instantiate(passedPrefab);
		}

		bool IsPrefabDefined(string guid)
		{
			// The full request list, including every PrefabSet load, is rebuilt on each call.
			var requestedObjects = GetRequestedObjects();
			return requestedObjects.Contains(guid);
		}

		protected virtual void PostSpawn(GameObject obj) { }

		IStateActionInteractor[] GetInteractingObjectsToMoveIn()
		{
			// spawnService is null only after the last anchor has cleaned up, and then there is
			// nothing to interact with.
			if (this.spawnService == null)
			{
				return new IStateActionInteractor[0];
			}

			List<IStateActionInteractor> interactors = new List<IStateActionInteractor>();
			foreach (KeyValuePair<string, GameObject> kvp in spawnedGUIDGameObjectKVPs)
			{
				// Destroyed instances compare equal to null in Unity and are skipped.
				if (kvp.Value == null)
				{
					continue;
				}
				interactors.AddRange(kvp.Value.GetComponentsInChildren<IStateActionInteractor>(true));
			}
			return interactors.ToArray();
		}

		IStateActionInteractor[] GetInteractingObjectsToMoveOut()
		{
			if (this.spawnService == null)
			{
				return new IStateActionInteractor[0];
			}

			List<IStateActionInteractor> interactors = new List<IStateActionInteractor>();

			// Only objects whose GUID is leaving scope transition out, whether they were spawned
			// or kept.
			List<string> objectToRemove = this.scopedGameObjectManager.GetOutOfScopeObjects();

			List<KeyValuePair<string, GameObject>> combined = new List<KeyValuePair<string, GameObject>>(this.spawnedGUIDGameObjectKVPs);
			combined.AddRange(this.keptGUIDGameObjectKVPs);
			foreach (KeyValuePair<string, GameObject> kvp in combined)
			{
				if (objectToRemove.Contains(kvp.Key) == false || kvp.Value == null)
				{
					continue;
				}
				
				interactors.AddRange(kvp.Value.GetComponentsInChildren<IStateActionInteractor>(true));
			}

			return interactors.ToArray();
		}
	}
}
