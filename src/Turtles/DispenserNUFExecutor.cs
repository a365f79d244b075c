/*
 * Shows a floating indicator with a sprite over target transforms, at most one per target, and
 * reports each show and each removal as a global event. Spawned indicators are kept in a
 * dictionary keyed by target, and Update turns each one toward the camera every frame. Removal
 * takes the entry out of the dictionary at once, then hides the indicator and destroys it half a
 * second later in a coroutine started with this executor as its context.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Turtles
{
    public class DispenserNUFExecutor : Executor, IUpdatable
    {
        [SerializeField] [GuidResource(typeof(WorldspaceNUFIndicator))] private string nufWorldIndicatorPrefab;
        /// <summary>
        /// Not read here; it is passed on in every ShowIndicatorEvent together with masked.
        /// </summary>
        [SerializeField] private NormalizedBorders borders;
        [SerializeField] private bool masked;

        private GlobalEvents globalEvents;
        private CoroutineService coroutineService;
        private PlayerCameraService cameraService;
        private Dictionary<Transform, WorldspaceNUFIndicator> worldspaceIndicators = new Dictionary<Transform, WorldspaceNUFIndicator>();

        /// <summary>
        /// Loads the prefab from its GUID on every access instead of caching it.
        /// </summary>
        public WorldspaceNUFIndicator NufWorldIndicatorPrefab => nufWorldIndicatorPrefab.LoadGUIDIfAvailable<WorldspaceNUFIndicator>();

        public void InjectDependencies(GlobalEvents globalEvents, CoroutineService coroutineService, PlayerCameraService cameraService)
        {
            this.globalEvents = globalEvents;
            this.coroutineService = coroutineService;
            this.cameraService = cameraService;
        }

        public void SpawnIndicator(Transform target, Sprite portret)
        {
            // A second request for the same target is ignored, so no duplicate indicator or show
            // event is produced.
            if (worldspaceIndicators.ContainsKey(target))
                return;

            WorldspaceNUFIndicator indicator = Object.Instantiate(NufWorldIndicatorPrefab, target);
            worldspaceIndicators.Add(target, indicator);

            indicator.Show(portret);

            globalEvents.Invoke(new ShowIndicatorEvent(target, portret, borders, masked));
        }

        public void DestroyIndicator(Transform target)
        {
            if (!worldspaceIndicators.ContainsKey(target))
                return;

            WorldspaceNUFIndicator indicator = worldspaceIndicators[target];
            // Removing the entry before the delayed destroy stops Update from turning a hiding
            // indicator and lets the same target get a new one right away.
            worldspaceIndicators.Remove(target);
            coroutineService.StartCoroutine(DelayedDestroy(indicator), this);

            globalEvents.Invoke(new DestroyIndicatorEvent(target));
        }

        public void DestroyIndicators()
        {
            // Loops over a copy because entries are removed from the live dictionary inside the
            // loop.
            foreach (KeyValuePair<Transform, WorldspaceNUFIndicator> indicator in new Dictionary<Transform, WorldspaceNUFIndicator>(worldspaceIndicators))
            {
                worldspaceIndicators.Remove(indicator.Key);
                coroutineService.StartCoroutine(DelayedDestroy(indicator.Value), this);

                globalEvents.Invoke(new DestroyIndicatorEvent(indicator.Key));
            }
        }

        public void Update()
        {
            foreach (KeyValuePair<Transform, WorldspaceNUFIndicator> indicator in worldspaceIndicators)
            {
                Vector3 dir = cameraService.CameraPosition - indicator.Value.transform.position;
                Vector3.Normalize(dir);
                Vector3 newQ = Quaternion.LookRotation(dir).eulerAngles;
                indicator.Value.transform.rotation = Quaternion.Euler(newQ.x, newQ.y, newQ.z);
                // After the forward axis is aimed at the camera, a 180° turn about Y leaves
                // forward pointing away from it.
                indicator.Value.transform.localRotation *= Quaternion.Euler(0, 180, 0);
            }
        }

        private IEnumerator DelayedDestroy(WorldspaceNUFIndicator WorldspaceNUFIndicator)
        {
            WorldspaceNUFIndicator.Hide();
            yield return new WaitForSeconds(0.5f);
            Object.Destroy(WorldspaceNUFIndicator.gameObject);
        }
    }
}
