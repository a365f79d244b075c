using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Prefab;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
    public class SpawnUniquePrefabsAction : SpawnUniquePrefabsBase
    {
        [GuidResource(typeof(PrefabSet))]
        [SerializeField]
        private List<string> prefabSets;

        [GuidResource(typeof(GameObject))]
        [SerializeField]
        private List<string> prefabs;

        [SerializeField]
        private List<PlatformOverride> platformOverrides;

        protected override List<string> GetPrefabsToSpawn()
        {
            // Every matching override is applied, so when several match, the last one wins. The
            // fields themselves are overwritten, so later calls start from the override lists.
            for (int i = 0; i < platformOverrides.Count; i++)
            {
                if (Platforms.PlatformIdentifier.Is(platformOverrides[i].platform))
                {
                    prefabSets = platformOverrides[i].PrefabSets;
                    prefabs = platformOverrides[i].Prefabs;
                }
            }

            // Add all prefabs from prefabsets first as they are considered the most base pool
            // This way you can resync the prefab set and it will alter the base pool of prefabs
            List<string> prefabsToSpawn = new List<string>();
            for (int i = 0; i < prefabSets.Count; i++)
            {
                // A set that loads as null is skipped instead of stopping the whole list.
                PrefabSet set = prefabSets[i].LoadGUIDIfAvailable<PrefabSet>();
                if (set != null)
                    prefabsToSpawn.AddRange(set.Prefabs);
            }

            // Then add all individual prefabs, allowing you to do a locally different set
            prefabsToSpawn.AddRange(prefabs);
            // Nothing is removed here, so a prefab found in a set and also listed individually
            // appears twice.
            return prefabsToSpawn;
        }

        /// <summary>
        /// Serializable so Unity can store and edit these overrides as part of the action.
        /// </summary>
        [System.Serializable]
        public class PlatformOverride
        {
            [SerializeField]
            public Platforms.Platform platform;

            [GuidResource(typeof(PrefabSet))]
            [SerializeField]
            public List<string> PrefabSets;

            [GuidResource(typeof(GameObject))]
            [SerializeField]
            public List<string> Prefabs;
        }
    }
}
