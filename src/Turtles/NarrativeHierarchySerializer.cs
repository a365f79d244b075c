/*
 * Serializable list that pairs scene GameObjects with GUIDs kept as strings.
 * NarrativeController.TryGetCorrespondingObject searches it to find spawn parents and binding
 * targets. The list is exposed read-only, and Guid parses its string on every read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Turtles
{
    [Serializable]
    public class NarrativeHierarchySerializer
    {
        [Serializable]
        public class SerializedHierarchyObject
        {
            [SerializeField]
            private GameObject gameObj;

            [SerializeField]
            private string guid;

            public GameObject GameObj => gameObj;

            public Guid Guid => Guid.Parse(guid);

            public SerializedHierarchyObject(GameObject gameObj, Guid guid)
            {
                this.gameObj = gameObj;
                this.guid = guid.ToString();
            }
        }

        [SerializeField]
        private List<SerializedHierarchyObject> serializedHierarchy = new List<SerializedHierarchyObject>();

        public IReadOnlyList<SerializedHierarchyObject> SerializedHierarchy => serializedHierarchy;
    }
}
