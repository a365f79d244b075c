using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using UnityEngine;

namespace Telrotra.Utils.Events
{
    /// <summary>
    /// Serializable list of event type pairs: an event of a source type is passed on as an event
    /// of its destination type. An empty destination passes the event on as it is.
    /// </summary>
    [Serializable]
    public class TypeMap
    {
        [Serializable]
        public class Mapping
        {
            [TypeFilter(typeof(IEvent))]
            public string source;

            [TypeFilter(typeof(IEvent))]
            public string destination;
        }

        [SerializeField]
        private List<Mapping> mappings = new List<Mapping>();

        /// <summary>
        /// True when at least one entry names a source type.
        /// </summary>
        public bool HasAnyMapping()
        {
            for (int i = 0; i < mappings.Count; i++)
            {
                if (mappings[i] != null && !string.IsNullOrEmpty(mappings[i].source)) return true;
            }
            return false;
        }

        /// <summary>
        /// The destination types of every entry whose source is exactly eventType, in list order;
        /// an entry without a destination gives eventType itself. Names that resolve to no loaded
        /// type are skipped.
        /// </summary>
        public List<Type> DestinationsOf(Type eventType)
        {
            var destinations = new List<Type>();
            for (int i = 0; i < mappings.Count; i++)
            {
                Mapping mapping = mappings[i];
                if (mapping == null || mapping.source.LoadType() != eventType) continue;

                Type destination = string.IsNullOrEmpty(mapping.destination) ? eventType : mapping.destination.LoadType();
                if (destination != null) destinations.Add(destination);
            }
            return destinations;
        }
    }
}
