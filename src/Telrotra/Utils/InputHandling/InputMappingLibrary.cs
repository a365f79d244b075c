/*
 * A ScriptableObject asset that holds serialized input data. Each Map links an identifier and an
 * interaction type name to per-controller MapData entries. The asset also lists supported
 * controllers and cached interactable descriptions for each controller type. Mappings, identifiers
 * and cached controllers are exposed to code that resolves it as a service.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class InputMappingLibrary : ScriptableObject, IService
    {
        [SerializeField] Map[] inputMap;
        [SerializeField] ControllerData[] supportedControllers;
        [SerializeField] List<CachedControllerInteractables> cachedControllerInteractables;

        public IEnumerable<Map> Mappings => inputMap;
        /// <summary>
        /// A new list is built on every access, in inputMap order, and duplicates are kept.
        /// </summary>
        public IEnumerable<string> Identifiers
        {
            get
            {
                List<string> ids = new List<string>();
                foreach (Map m in inputMap)
                {
                    ids.Add(m.Identifier);
                }
                return ids;
            }
        }

        /// <summary>
        /// This returns the stored list itself, so changes made by callers affect the asset's data.
        /// </summary>
        public List<CachedControllerInteractables> CachedControllers
        {
            get { return cachedControllerInteractables; }
        }
        
        [Serializable]
        public class ControllerData
        {
            [SerializeField] public string ControllerType;
            [SerializeField] public string ControllerGUID;
        }

        [Serializable]
        public class MapData
        {
            [SerializeField] public string ControllerGUID;
            /// <summary>
            /// This defaults to byte.MaxValue, 255, until it is assigned.
            /// </summary>
            [SerializeField] public byte EnumValue = byte.MaxValue;
        }

        [Serializable]
        public class CachedControllerInteractables
        {
            public string Name;
            public string ControllerTypeGuid;
            public CachedInteractable[] Interactables;
            
            [Serializable]
            public class CachedInteractable
            {
                public byte ID;
                public string Name;

                public List<string> AssignableFromTypeGuids;
            }
        }
        
        [Serializable]
        public class Map
        {
            [SerializeField]
            [TypeFilter(typeof(IInputInteraction))]
            public string interactionType;

            [SerializeField] public string Identifier;
            
            [SerializeField] public MapData[] MapData;

            /// <summary>
            /// The name is resolved with LoadType again on every access, with no caching.
            /// </summary>
            public Type InteractionType => interactionType.LoadType();
        }
    }
}
