using System;
using UnityEngine;

namespace Telrotra.Utils.Attributes
{
    /// <summary>
    /// Lets a field be picked from the constants of <see cref="ValueType"/> (public const or
    /// static fields) declared in the <see cref="ConstantSources"/> types, e.g.
    /// [ConstantTag(typeof(string), typeof(ActorType))] on a string field.
    /// </summary>
    public class ConstantTagAttribute : PropertyAttribute
    {
        public Type ValueType { get; }
        public Type[] ConstantSources { get; }

        public ConstantTagAttribute(Type valueType, params Type[] constantSources)
        {
            ValueType = valueType;
            ConstantSources = constantSources;
        }
    }
}
