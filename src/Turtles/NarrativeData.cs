/*
 * Serializable asset describing a narrative: the timeline to play, the prefabs to spawn under
 * scene objects, and how each timeline track binds to an object. GUIDs are stored as strings and
 * parsed on every property read, so a malformed string throws FormatException only when it is
 * used. NarrativeController consumes it by spawning the behaviour entries first and then resolving
 * the bindings, which can point into those spawned instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Turtles
{
    /// <summary>
    /// Holds all the information needed to create a playable sequence for narrative purposes out of an unity prefab
    /// </summary>
    public class NarrativeData : ScriptableObject
    {
        /// <summary>
        /// One prefab to spawn, the GUID of its scene parent, and the JSON that restores its
        /// customizable data.
        /// </summary>
        [Serializable]
        public class NarrativeBehaviourData
        {
            [SerializeField]
            private string rawDataGuid;

            [SerializeField]
            private GameObject prefabToSpawn;

            [SerializeField]
            private string guidOfRuntimeParent;

            [SerializeField]
            private string serializedAbstractBehaviour;

            [SerializeField]
            private string jsonType;

            public Guid DataGuid => Guid.Parse(rawDataGuid);

            public GameObject Prefab => prefabToSpawn;

            public Guid GuidOfRuntimeParent => Guid.Parse(guidOfRuntimeParent);

            public string Json => serializedAbstractBehaviour;

            /// <summary>
            /// Type.GetType with a name from Type.ToString, which carries no assembly, resolves
            /// only types in the calling assembly or the core library, and otherwise returns null.
            /// </summary>
            public Type JsonType => Type.GetType(jsonType);

            public NarrativeBehaviourData(GameObject prefabToSpawn, Guid guidOfRuntimeParent, string serializedAbstractBehaviour, Type jsonType)
            {
                this.prefabToSpawn = prefabToSpawn;
                this.guidOfRuntimeParent = guidOfRuntimeParent.ToString();
                this.serializedAbstractBehaviour = serializedAbstractBehaviour;
                this.jsonType = jsonType.ToString();
                // A fresh identity is minted on every construction, so rebuilding an entry changes
                // the key that bindings must reference.
                this.rawDataGuid = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Maps one timeline track to its runtime object, given either as a plain hierarchy GUID or
        /// as a composed pair.
        /// </summary>
        [Serializable]
        public class DirectorBindingData
        {
            private const string COMPOSED_GUID_STAMP = "Composedguid";

            [SerializeField]
            private string bindingValueType;

            [SerializeField]
            private TrackAsset bindingKey;

            [SerializeField]
            private string rawComposedGuid;

            public Type BindingValueType => Type.GetType(bindingValueType);

            public TrackAsset BindingKey => bindingKey;

            /// <summary>
            /// A composed value is the stamp followed by two 36-character GUID strings. After the
            /// 12-character stamp is removed, 72 characters remain and are split at 36. The first
            /// half keys a spawned instance in guidsToInstances, and the second half is looked up
            /// inside that instance. The stamp must sit at the start, since the first twelve
            /// characters are what get removed.
            /// </summary>
            public GameObject GetORuntimeValueObject(NarrativeController narrativeController, Dictionary<Guid, NarrativeAbstractBehaviour> guidsToInstances)
            {
                if (rawComposedGuid.Contains(COMPOSED_GUID_STAMP))
                {
                    var composedGuids = rawComposedGuid.Remove(0,COMPOSED_GUID_STAMP.Length);
                    var halfOfRawGuid = composedGuids.Length / 2;
                    var colonGuid = Guid.Parse(composedGuids.Substring(0, halfOfRawGuid));
                    var objectGuid = Guid.Parse(composedGuids.Substring(halfOfRawGuid, halfOfRawGuid));
                    return guidsToInstances[colonGuid].TryGetCorrespondingObject(objectGuid);
                }
                else
                {
                    // A plain value is a single GUID searched in the controller's serialized
                    // hierarchy, and a miss returns null.
                    return narrativeController.TryGetCorrespondingObject(Guid.Parse(rawComposedGuid));
                }
            }
        }

        [SerializeField]
        private PlayableAsset playableAsset;

        public PlayableAsset PlayableAsset => playableAsset;

        [SerializeField]
        private List<NarrativeBehaviourData> narrativeBehaviourDataCollection;

        public IReadOnlyList<NarrativeBehaviourData> NarrativeBehaviourDataCollection => narrativeBehaviourDataCollection;

        [SerializeField]
        private List<DirectorBindingData> directorBindingData;

        public IReadOnlyList<DirectorBindingData> NarrativeDirectorBindingData =>  directorBindingData;
    }
}
