/*
 * ScriptableObject asset holding the data needed to set up one actor type: its type name, string
 * and bool settings as key/value arrays, constructor, executor and info definitions, entity tags,
 * and references to graphic and brain prefabs and an animator controller. ActorFactory reads it
 * through these getters, and ActorFactoryLibrary picks it by matching ActorType. The key lookups
 * scan their arrays in order and return the first match or the given default.
 */
using System;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Filter;
using UnityEngine;
using Brain = Telrotra.Utils.AI.Brain;

/// <summary>
/// Configuration files that contains the minimum amount of data neccessary to completely setup an actor.
/// This includes an actor type, general tags variables, class template definitons,
/// references to a prefab graphic, a brain prefab, and an animation controller.
/// </summary>
namespace Telrotra.Utils.Actors
{
    public class ActorFactoryConfiguration : ScriptableObject, IActorConfiguration
    {
        [Serializable]
        private struct BoolData
        {
            public string key;
            public bool value;
        }

        /// <summary>
        /// Wraps one ConstructorExecutorInfoDefinition; ActorFactory walks these for constructors,
        /// executors and infos.
        /// </summary>
        [Serializable]
        public struct ConstructorExecutorAndInfoData
        {
            public ConstructorExecutorInfoDefinition definition;
        }

        [Serializable]
        struct StringData
        {
            public string key;
            public string value;
        }

        /// <summary>
        /// Matched exactly against the requested type by ActorFactoryLibrary.GetActorFactory and
        /// passed to Actor.Initialize.
        /// </summary>
        [SerializeField]
        [ConstantTag(typeof(string), typeof(ActorType))]
        private string actorType;

        public string ActorType
        {
            get { return actorType; }
        }

        [SerializeField]
        private StringData[] stringData;

        [SerializeField]
        private BoolData[] boolData;

        [SerializeField]
        protected ConstructorExecutorAndInfoData[] executors;
        
        /// <summary>
        /// Passed to Actor.InitializeEntity when the actor is registered in the entity database.
        /// </summary>
        [SerializeField]
        [ConstantTag(typeof(string), typeof(EntityTags))]
        private string[] entityTags;

        [SerializeField]
        [TypeFilter(typeof(IActorImplementation))]
        private string specificActorType;

        [SerializeField]
        private Brain brain;

        [SerializeField]
        private GameObject graphic;

        [SerializeField]
        private RuntimeAnimatorController controller;

        public string GetString(string key, string defaultValue = "")
        {
            // Linear scan with case-sensitive comparison; the first entry with the key wins, so
            // entries ("Tag","Enemy") then ("Tag","Boss") give "Enemy", and no "Tag" entry gives
            // the default.
            foreach (var kvp in stringData)
            {
                if (kvp.key.Equals(key))
                {
                    return kvp.value;
                }
            }

            return defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            foreach (var kvp in boolData)
            {
                if (kvp.key.Equals(key))
                {
                    return kvp.value;
                }
            }

            return defaultValue;
        }

        public string[] GetTags()
        {
            return entityTags;
        }

        public GameObject GetGraphic(GameObject defaultValue = null)
        {
            // Returns the default only when no graphic is assigned.
            return graphic ?? defaultValue;
        }

        public Brain GetBrain(Brain defaultValue = null)
        {
            return brain ?? defaultValue;
        }

        public RuntimeAnimatorController GetController(RuntimeAnimatorController defaultController = null)
        {
            return controller ?? defaultController;
        }

        public ConstructorExecutorAndInfoData[] GetConstructorExecutorAndInfoData()
        {
            return executors;
        }
    }
}
