/*
 * Builds consumables from their database entries: instantiates the prefab, nested inside an
 * animation container when one is set, adds a ConsumableBehaviour to the root, then parents it and
 * injects events and data. SpawnConsumable returns null when the entry has no prefab, so callers
 * must handle that case.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ConsumableFactoryService : IService
    {
        private ConsumablesDatabase consumablesDatabase;
        private GlobalEvents globalEvents;

        public ConsumableFactoryService(PlayerService playerService, ConsumablesDatabase consumablesDatabase, GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
            this.consumablesDatabase = consumablesDatabase;
        }

        public ConsumableBehaviour SpawnConsumable(Consumable consumable, Transform parentTransform = null)
        {
            // The data record supplies both the prefab and the optional animation container used
            // below.
            var data = consumablesDatabase.GetConsumableData(consumable);
            if (data.Prefab == null)
            {
                return null;
            }

            var prefab = CreateConsumableSetup(data);

            // Added on the returned root, which is the container instance when a container exists,
            // not the visual prefab nested inside it.
            var behaviour = prefab.AddComponent<ConsumableBehaviour>();
            behaviour.SetParentAndPosition(parentTransform);
            behaviour.InjectConsumableDependencies(globalEvents, data);
            return behaviour;
        }

        private GameObject CreateConsumableSetup(IConsumableData consumableData)
        {
            GameObject prefab;

            // Creates the consumable with the animation container if it exists
            if(consumableData.AnimationContainerPrefab != null)
            {
                prefab = GameObject.Instantiate(consumableData.AnimationContainerPrefab);
                // The container's first child is used as the mount point, so a container prefab
                // with no children makes GetChild(0) throw.
                var instantiatedGameobject = GameObject.Instantiate(consumableData.Prefab, prefab.transform.GetChild(0));
                // Zeroing the local position centres the visual exactly on the mount point,
                // whatever offset the prefab was saved with.
                instantiatedGameobject.transform.localPosition = new Vector3(0, 0, 0);
                return prefab;
            }

            // Otherwise creates the consumable and returns it
            prefab = GameObject.Instantiate(consumableData.Prefab);
            return prefab;
        }
    }
}
