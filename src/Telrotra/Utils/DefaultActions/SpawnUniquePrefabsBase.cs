/*
 * Lets a state action spawn one instance per prefab GUID from GetPrefabsToSpawn through
 * SpawnService, using this action as the context. Each instance gets its dependencies injected and
 * its camera depths set from the layer depth. The action then tells every IStateActionInteractor
 * found in the instances to start, and completes when all of them report back. On stop it tells
 * them to stop, then clears the instances, returning poolable ones to their pool and destroying
 * the rest. RegisterInjector and InjectDependencies must run before the state starts, since
 * spawning uses the injector, the activator and both services.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Pooling;
using Telrotra.Utils.Preloading;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
    /// <summary>
    /// Base class allowing you to spawn prefabs as part of a state transition.
    /// </summary>
	public abstract class SpawnUniquePrefabsBase : StateAction, IInjectorInteractor
    {

        [Tooltip("Can the state continue while this is not done transitioning in? This will activate input while transitioning in and allow rules to be checked provided all other actions on this state have " +
            "finished or skipped waiting for their intro.")]
        [SerializeField]
        private bool skipIntroWait = false;
        [Tooltip("Can the state continue while this is not done transitioning out? This will allow the UI for the next state to spawn and move in " +
            "while this is still moving out provided all other actions on this state have " +
            "finished or skipped waiting for their outro.")]
        [SerializeField]
        private bool skipOutroWait = false;

        private InterfaceInjectorHandle injector = null;

        private SpawnService spawnService = null;

        protected LayerActivator stateActivator = null;
        private PreloadPrefabsService preloadPrefabsService = null;
        private bool isTransitioningOut = false;
        
        public void RegisterInjector(InterfaceInjectorHandle injector)
        {
            this.injector = injector;
        }

        public void InjectDependencies(LayerActivator activator, SpawnService spawnService, PreloadPrefabsService preloadPrefabsService)
        {
            this.stateActivator = activator;
            this.spawnService = spawnService;
            this.preloadPrefabsService = preloadPrefabsService;
        }

        /// <summary>
        /// Sends StartAction or StopAction to every interactor and calls onCompleteCallback exactly
        /// once, when the last one reports back. A null or empty array completes synchronously.
        /// </summary>
        public static void InteractWithObjects(StateAction callingAction, IStateActionInteractor[] interactingObjects, bool isStart, Action onCompleteCallback)
        {
            List<IStateActionInteractor> objectsStillInteracting = null;
            if(interactingObjects == null || interactingObjects.Length == 0)
            {
                onCompleteCallback();
                return;
            }
            else
            {
                // The copy holds every interactor before any of them is called, so one that
                // completes synchronously cannot bring the count to zero while others are still
                // unstarted.
                objectsStillInteracting = new List<IStateActionInteractor>(interactingObjects);

                for (int i=0; i < interactingObjects.Length; i++)
                {
                    // A per-iteration local is used so that each closure removes its own object
                    // and not the last one.
                    IStateActionInteractor interactingObject = interactingObjects[i];
                    Action individualObjectCompleteCallback = () => 
                    {
                        objectsStillInteracting.Remove(interactingObject);
                        if (objectsStillInteracting.Count == 0)
                        {
                            onCompleteCallback();
                        }
                    };
                    if(isStart)
                    {
                        interactingObject.StartAction(individualObjectCompleteCallback);
                    }
                    else
                    {
                        interactingObject.StopAction(individualObjectCompleteCallback);
                    }
                }
            }
        }

        protected override void OnStateStarting(Action onCompleteCallback)
        {
            List<string> prefabGuids = GetPrefabsToSpawn();
            for(int i=0; i < prefabGuids.Count; i++)
            {
                int indexRef = i;
                Spawn(prefabGuids[i], indexRef);
            }
            
            // With skipIntroWait set, the interactors get a no-op completion and the state's
            // callback is called straight away, without waiting for any intro.
            InteractWithObjects(this, GetInteractingObjects(), true, skipIntroWait ? () => { } : onCompleteCallback);

            if (skipIntroWait)
            {
                onCompleteCallback();
            }
        }

        protected override void OnStateStopping(Action onCompleteCallback)
        {
            // This flag tells OnStateStopped that the outro is still running, so the instances are
            // not cleared while they animate out.
            isTransitioningOut = true;

            //on animate out
            Action onAnimationCompleteCallback = () =>
            {
                //destroy instances of our prefabs
                isTransitioningOut = false;

                // Without skipOutroWait, the state finishes only once every interactor is done.
                // With skipOutroWait, onCompleteCallback has already run, and OnStateStopped
                // skipped clearing because the flag was still set, so the clearing happens here if
                // the state has already reached STOPPED.
                if (!skipOutroWait)
                {
                    onCompleteCallback();
                }
                else if (State == StateActionState.STOPPED)
                {
                    if (spawnService != null)
                    {
                        spawnService.ClearContext(this, OnDestroySpawnedInstance);
                    }
                    spawnService = null;
                }
            };
            //tell any IStateActionInteractors we should transition out
            InteractWithObjects(this, GetInteractingObjects(), false, onAnimationCompleteCallback);

            // This runs after the stop requests have gone out, so the outro keeps playing while
            // the state moves on.
            if (skipOutroWait)
            {
                onCompleteCallback();
            }
        }
        protected override void OnStateStopped()
        {
            // If the outro is still animating, clearing is left to the animation-complete callback
            // in OnStateStopping.
            if(!isTransitioningOut)
            {
                //kill the instance now that we're done
                if (spawnService != null)
                {
                    spawnService.ClearContext(this, OnDestroySpawnedInstance);
                }
                // Setting the service to null makes GetInteractingObjects return an empty array
                // and stops the context from being cleared a second time.
                spawnService = null;
            }
            //clean up anything we've opened up.
            injector.Dispose();
            stateActivator = null;
        }

        private void OnDestroySpawnedInstance(GameObject instanceToDestroy)
        {
            // Instances from a pool are returned to it so they can be reused, and only the others
            // are destroyed.
            IPoolableObject poolableToDestroy = instanceToDestroy.GetComponent<IPoolableObject>();
            if(poolableToDestroy != null)
            {
                poolableToDestroy.ReturnToPool();
            }
            else
            {
                UnityEngine.Object.Destroy(instanceToDestroy);
            }
        }

        protected virtual void Spawn(string guid, int index)
        {
            // A GUID that cannot be resolved to a prefab is skipped without spawning anything.
            GameObject prefab = guid.LoadGUIDIfAvailable<GameObject>();
            if (prefab != null)
            {
                // A layer depth of 2 and an index of 3 give a camera depth of 23, and indices from
                // 10 up reach the range of the next depth.
                int currentCameraDepth = stateActivator.Depth * 10 + index;
                spawnService.SpawnUnique(this, prefab, PostSpawn, (pref) => SpawnFunction(pref, guid, currentCameraDepth));
            }
        }

        protected virtual GameObject SpawnFunction(GameObject passedPrefab, string guid, int camDepth)
        {
            // The prefab is deactivated for a moment so that a fresh Instantiate produces an
            // inactive copy, letting injection and camera setup run before the copy's OnEnable.
            // Its original state is put back afterwards.
            bool isActive = passedPrefab.activeSelf;
            GameObject spawnedInstance = null;
            passedPrefab.SetActive(false);
            GameObject preloadedInstance = preloadPrefabsService.GetPreloadedInstance(guid);
            if (preloadedInstance != null)
            {
                spawnedInstance = preloadedInstance;
            }
            else
            {
                spawnedInstance = UnityEngine.Object.Instantiate(passedPrefab);
            }
            // The instance survives scene loads, and its lifetime ends only through ClearContext.
            GameObject.DontDestroyOnLoad(spawnedInstance);
            injector.Inject(spawnedInstance);
        
            Camera[] camerasInInstance = spawnedInstance.GetComponentsInChildren<Camera>(true);
            for (int i=0; i< camerasInInstance.Length; ++i)
            {
                camerasInInstance[i].depth = camDepth;
            }
            passedPrefab.SetActive(isActive);
            // The instance ends up with the active state that the prefab had before it was
            // spawned.
            spawnedInstance.SetActive(isActive);

            return spawnedInstance;
        }

        protected virtual void PostSpawn(GameObject obj)
        {
        
        }

        /// <summary>
        /// Interactors are collected from all children, inactive ones included. Once spawnService
        /// has been cleared the array is empty, so a late stop finishes at once.
        /// </summary>
        protected virtual IStateActionInteractor[] GetInteractingObjects()
        {
            if(spawnService == null)
            {
                return new IStateActionInteractor[0];
            }
            List<GameObject> instances = spawnService.GetInstancesFromContext(this);
            List<IStateActionInteractor> interactors = new List<IStateActionInteractor>();
            foreach(GameObject instance in instances)
            {
                interactors.AddRange(instance.GetComponentsInChildren<IStateActionInteractor>(true));
            }

            return interactors.ToArray();
        }

        protected abstract List<string> GetPrefabsToSpawn();
	}
}
