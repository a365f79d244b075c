/*
 * Property attribute that carries the Type given at declaration, exposed through BaseType.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.AssetHandling
{
    public class GuidResourceAttribute : PropertyAttribute
    {
        public Type BaseType { get; }
        
        public GuidResourceAttribute(Type baseType)
        {
            BaseType = baseType;
        }
    }
}
