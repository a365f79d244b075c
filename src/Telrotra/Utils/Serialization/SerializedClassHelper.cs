/*
 * Looks up a replacement for a serialized template: an override wins when it points at the same
 * Unity object as the original.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Serialization
{
    /// <summary>
    /// Implemented by templates that can be matched by the Unity object they were serialized from.
    /// </summary>
    public interface ISerializedClass
    {
        UnityEngine.Object SerializationObject { get; }
    }

    public static class SerializedClassHelper
    {
        public static TTemplateType FindOverride<TTemplateType>(List<TTemplateType> overridesList, TTemplateType originalDefinition) where TTemplateType : ISerializedClass
        {
            // A null list or no match returns the original unchanged. The first match wins,
            // compared by reference rather than by Unity's equality operator.
            if (overridesList == null) return originalDefinition;

            for (var i = 0; i < overridesList.Count; i++)
            {
                var overrideDefinition = overridesList[i];
                if (ReferenceEquals(overrideDefinition.SerializationObject,
                    originalDefinition.SerializationObject))
                    return overrideDefinition;
            }

            return originalDefinition;
        }
    }
}
