/*
 * Collects every ConsumableOrigin under the injected graphic into per-consumable pools of
 * transforms and returns a random transform from a pool on request. InjectDependencies has to run
 * before GetSpawnpoint, because it creates the dictionary that the scan fills and the lookup
 * reads.
 */
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Map spawn points for each consumable.
    /// </summary>
    public class ConsumableOriginInfo : Info
    {
        private GameObject graphic;
        private Dictionary<Consumable, AccessRandomizer<Transform>> SpawnpointRandomizers;
        /// <summary>
        /// A pool is only created together with its first entry, so Get never runs on an empty
        /// list. Random.Range with ints excludes the upper bound, so with three entries it picks
        /// index 0, 1 or 2.
        /// </summary>
        private class AccessRandomizer<T>
        {
            List<T> Array = new List<T>();

            public T Get()
            {
                return Array[Random.Range(0, Array.Count)];
            }

            public void Add(T t)
            {
                Array.Add(t);
            }
        }

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic)
        {
            SpawnpointRandomizers = new Dictionary<Consumable, AccessRandomizer<Transform>>();
            FindAllOriginsInGraphic(graphic);
        }

        private void FindAllOriginsInGraphic(GameObject graphic)
        {
            this.graphic = graphic;

            var origins = new List<ConsumableOrigin>(graphic.GetComponentsInChildren<ConsumableOrigin>());

            for (int i = 0; i < origins.Count; i++)
            {
                // For example, two origins for one consumable and one for another give two keys,
                // holding two transforms and one transform.
                if (SpawnpointRandomizers.TryGetValue(origins[i].Consumable, out AccessRandomizer<Transform> list))
                {
                    list.Add(origins[i].transform);
                }
                else
                {
                    SpawnpointRandomizers.Add(origins[i].Consumable, new AccessRandomizer<Transform>());
                    SpawnpointRandomizers[origins[i].Consumable].Add(origins[i].transform);
                }
            }
        }

        /// <summary>
        /// Provides a spawnlocation for a certain Consumable.
        /// </summary>
        public Transform GetSpawnpoint(Consumable consumable)
        {
            // A consumable with no origin in the graphic yields null instead of throwing.
            if (!SpawnpointRandomizers.TryGetValue(consumable, out AccessRandomizer<Transform> list))
                return null;

            return list.Get();
        }
    }
}
