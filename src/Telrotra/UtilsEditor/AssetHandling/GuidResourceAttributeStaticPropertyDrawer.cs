/*
 * Offers two DisplayField overloads. The attribute overload reads the attribute's BaseType and
 * delegates to the type overload, which returns an empty string whatever the input.
 */
using System;
using Object = UnityEngine.Object;

using Telrotra.Utils.AssetHandling;

using UnityEngine;

namespace Telrotra.UtilsEditor.AssetHandling
{
	public static class GuidResourceAttributeStaticPropertyDrawer
	{
        public static string DisplayField (string inputString, GuidResourceAttribute attribute, float maxWidth = 0)
        {
            Type type = attribute.BaseType;
            return DisplayField(inputString, type, maxWidth);
        }

        public static string DisplayField (string inputString, Type baseType, float maxWidth = 0)
        {
            return "";
        }
    }
}
