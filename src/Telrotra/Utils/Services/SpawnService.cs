/*
 * Tracks spawned GameObjects so they can be found and destroyed later, in three groupings.
 * Per-context uniques hold one instance per prefab, which repeat SpawnUnique calls reuse.
 * Per-context commons list every instance Spawn makes for a prefab. Global concepts are keyed by
 * string, and spawning a different prefab under the same concept destroys the previous instance.
 * Contexts are arbitrary keys created on demand. Every spawn goes through ExecuteSpawnFunc, and
 * every clear goes through a destroy callback that defaults to Object.Destroy.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.Services
{
    public class SpawnService : IService
    {
        /// <summary>
        /// A factory that receives the prefab and returns the instance to track; when supplied, it
        /// replaces Object.Instantiate.
        /// </summary>
        public delegate GameObject SpawnInstanceDelegate(GameObject prefab);

        private struct PrefabInstancePair
        {
            public readonly GameObject Prefab;
            public readonly GameObject Instance;

            public PrefabInstancePair(GameObject prefab, GameObject instance)
            {
                Prefab = prefab;
                Instance = instance;
            }
        }

        /// <summary>
        /// Concept name maps to the prefab last spawned for it plus its instance; keeping the
        /// prefab lets SpawnConcept reuse the instance only when the same prefab is asked for
        /// again.
        /// </summary>
        private Dictionary<string, PrefabInstancePair> concepts = new Dictionary<string, PrefabInstancePair>();
        /// <summary>
        /// Any object can serve as a context key; it is matched through its Equals and GetHashCode.
        /// </summary>
        private Dictionary<object, ContextData> contexts = new Dictionary<object, ContextData>();

        #region Public Methods

        //Clears everything in a context
        public void ClearContext(object context, Action<GameObject> destroyFunc = null)
        {
            destroyFunc = EnsureDestroyFunc(destroyFunc);

            EnsureContext(context);

            // Clears the commons lists first, then the unique instances; the context entry itself
            // stays registered.
            ClearNonUnique(context, destroyFunc);
            ClearUnique(context, destroyFunc);
        }

        public void ClearNonUnique(object context, Action<GameObject> destroyFunc = null)
        {
            destroyFunc = EnsureDestroyFunc(destroyFunc);

            EnsureContext(context);

            var ctx = contexts[context];
            foreach (var grouping in ctx.commons)
            {
                for (var i = 0; i < grouping.Value.Count; i++)
                {
                    // Instances that are already destroyed are skipped rather than passed to
                    // destroyFunc.
                    if (grouping.Value[i] == null || !grouping.Value[i]) continue;
                    destroyFunc(grouping.Value[i]);
                }

                grouping.Value.Clear();
            }

            // The lists are emptied first and then the whole prefab map is dropped, so the next
            // Spawn starts a fresh list.
            ctx.commons.Clear();
        }

        public void ClearUnique(object context, Action<GameObject> destroyFunc = null)
        {
            destroyFunc = EnsureDestroyFunc(destroyFunc);

            EnsureContext(context);

            var ctx = contexts[context];
            foreach (var genre in ctx.uniques)
            {
                if (genre.Value == null || !genre.Value) continue;
                destroyFunc(genre.Value);
            }

            ctx.uniques.Clear();
        }

        public void ClearConcepts(Action<GameObject> destroyFunc = null)
        {
            destroyFunc = EnsureDestroyFunc(destroyFunc);

            foreach (var concept in concepts)
            {
                // Concept instances that are already destroyed are skipped; the map is emptied
                // afterwards regardless.
                if (concept.Value.Instance == null || !concept.Value.Instance) continue;
                destroyFunc(concept.Value.Instance);
            }

            concepts.Clear();
        }

        public bool ExistsInContext(object context, GameObject prefab)
        {
            // Unlike the other lookups, this does not create the context, so an unknown context
            // throws KeyNotFoundException. An entry whose instance was destroyed counts as absent.
            var ctx = contexts[context];
            return ctx.uniques.ContainsKey(prefab) && ctx.uniques[prefab] != null && ctx.uniques[prefab];
        }

        public void DestroyFromContext(object context, GameObject prefab, Action<GameObject> destroyFunc = null)
        {
            destroyFunc = EnsureDestroyFunc(destroyFunc);

            EnsureContext(context);

            var ctx = contexts[context];
            // A missing prefab is only logged; a destroyed instance is not passed to destroyFunc,
            // but its entry is still removed below.
            if (!ctx.uniques.ContainsKey(prefab))
                LogUtil.Error("[System]", this,
                    "Attempting to remove prefab " + prefab + " from context " + context +
                    " but it doesn't contain it!");
            else if (ctx.uniques[prefab]) destroyFunc(ctx.uniques[prefab]);

            ctx.uniques.Remove(prefab);
        }

        private Action<GameObject> EnsureDestroyFunc(Action<GameObject> destroyFunc)
        {
            // The default destroy callback is Unity's deferred Object.Destroy.
            return destroyFunc ?? (target => { UnityEngine.Object.Destroy(target); });
        }

        public GameObject GetInstanceFromContext(object context, GameObject prefab)
        {
            if (prefab == null)
            {
                LogUtil.Error("[Flow]", this, "Context " + context + " passed null gameobject");
                return null;
            }

            EnsureContext(context);

            var ctx = contexts[context];
            // Returns null for a prefab never spawned as unique; a destroyed instance is returned
            // as stored.
            if (ctx == null || ctx.uniques == null || !ctx.uniques.ContainsKey(prefab)) return null;

            return ctx.uniques[prefab];
        }

        public List<GameObject> GetInstancesFromContext(object context)
        {
            EnsureContext(context);

            // Returns a copy, so callers can change it without touching the context; destroyed
            // instances are included.
            return new List<GameObject>(contexts[context].uniques.Values);
        }

        public bool ExistsInConcept(string concept, GameObject prefab)
        {
            return ConceptExists(concept) && concepts[concept].Prefab == prefab;
        }

        public bool ConceptExists(string concept)
        {
            return concepts.ContainsKey(concept);
        }

        //Spawn the prefab in a context in only one collection
        public GameObject SpawnUnique(object context, GameObject prefab, Action<GameObject> postSpawnFunc = null,
            SpawnInstanceDelegate spawnFunc = null)
        {
            EnsureContext(context);

            var ctx = contexts[context];
            GameObject inst = null;
            // A live stored instance is reused. Otherwise a new one is spawned and overwrites the
            // entry: if the unique for prefab P was destroyed, the next call spawns P again and
            // stores the new copy.
            if (ExistsInContext(context, prefab))
            {
                inst = ctx.uniques[prefab];
            }
            else
            {
                inst = ExecuteSpawnFunc(prefab, postSpawnFunc, spawnFunc);

                ctx.uniques[prefab] = inst;
            }

            return inst;
        }

        //Spawn the prefab in a context
        public GameObject Spawn(object context, GameObject prefab, Action<GameObject> postSpawnFunc = null,
            SpawnInstanceDelegate spawnFunc = null)
        {
            EnsureContext(context);

            var ctx = contexts[context];
            GameObject inst = null;
            // Ensure is relied on to give the prefab a list, because the Add below indexes
            // commons[prefab] directly.
            ctx.commons.Ensure(prefab);

            inst = ExecuteSpawnFunc(prefab, postSpawnFunc, spawnFunc);

            ctx.commons[prefab].Add(inst);

            return inst;
        }

        //Spawn a prefab for a concept, this automatically clears out the last
        public GameObject SpawnConcept(string concept, GameObject prefab, Action<GameObject> postSpawnFunc = null,
            SpawnInstanceDelegate spawnFunc = null)
        {
            GameObject inst = null;
            // Example: concept "hud" spawned with A, then with B, destroys A's instance and stores
            // B's; asking for B again returns that same instance.
            if (ExistsInConcept(concept, prefab))
            {
                inst = concepts[concept].Instance;
            }
            else
            {
                // The old instance is removed with Object.Destroy directly, not through any custom
                // destroy function.
                if (ConceptExists(concept)) UnityEngine.Object.Destroy(concepts[concept].Instance);

                inst = ExecuteSpawnFunc(prefab, postSpawnFunc, spawnFunc);

                concepts[concept] = new PrefabInstancePair(prefab, inst);
            }

            return inst;
        }

        #endregion Public Methods

        #region Private Methods

        private GameObject ExecuteSpawnFunc(GameObject prefab, Action<GameObject> postSpawnFunc,
            SpawnInstanceDelegate spawnFunc = null)
        {
            GameObject inst = null;

            // A supplied spawnFunc fully replaces Instantiate, and whatever it returns is what
            // gets tracked.
            inst = spawnFunc == null ? UnityEngine.Object.Instantiate(prefab) : spawnFunc(prefab);

            // The post-spawn callback runs before the caller records the instance.
            if (postSpawnFunc != null) postSpawnFunc(inst);

            return inst;
        }

        private void EnsureContext(object context)
        {
            // Contexts are created on first use and stay registered; no method removes them.
            if (!contexts.ContainsKey(context)) contexts.Add(context, new ContextData());
        }

        private class ContextData
        {
            /// <summary>
            /// Prefab maps to every instance Spawn made for it, in spawn order.
            /// </summary>
            public readonly Dictionary<GameObject, List<GameObject>> commons;
            /// <summary>
            /// Prefab maps to its single instance from SpawnUnique.
            /// </summary>
            public readonly Dictionary<GameObject, GameObject> uniques;

            public ContextData()
            {
                uniques = new Dictionary<GameObject, GameObject>();
                commons = new Dictionary<GameObject, List<GameObject>>();
            }
        }

        #endregion Private Methods
    }
}
