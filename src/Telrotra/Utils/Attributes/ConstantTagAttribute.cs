using System;
using UnityEngine;

namespace Telrotra.Utils.Attributes
{
    /// <summary>
    /// Lets a field be picked from the constants of valueType (public const or static fields)
    /// declared in the constantSources types, e.g. [ConstantTag(typeof(string), typeof(ActorType))]
    /// on a string field.
    /// </summary>
    public class ConstantTagAttribute : PropertyAttribute
    {
        public ConstantTagAttribute(Type valueType, params Type[] constantSources)
        {
        }
    }
}
