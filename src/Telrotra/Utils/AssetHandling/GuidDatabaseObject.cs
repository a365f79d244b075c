/*
 * A ScriptableObject asset that stores a serialized list of entries, each pairing a GUID string
 * with an array of strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.AssetHandling
{
    public class GuidDatabaseObject : ScriptableObject
    {

        [SerializeField]
        public List<Asset> Assets;
        
        [System.Serializable]
        public class Asset
        {
            [SerializeField] public string GUID;
            [SerializeField] public string[] Value;
            
            public Asset(string guid, string[] value)
            {
                GUID = guid;
                Value = value;
            }
        }
    }
}
