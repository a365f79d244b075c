/*
 * Unity property attribute that carries the base types and an optional namespace filter for a
 * drawer to use; the single-type and params constructors both forward to the array constructor.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Filter
{
	public class TypeFilterAttribute : PropertyAttribute
	{
        public readonly Type[] BaseTypes;
        public readonly string NamespaceFilter;
        
        public TypeFilterAttribute(Type baseType, string namespaceFilter = null) : this(new Type[] { baseType }, namespaceFilter) { }
        public TypeFilterAttribute(params Type[] baseTypes) : this(baseTypes, null) { }
        public TypeFilterAttribute(Type[] baseTypes, string namespaceFilter = null)
        {
            BaseTypes = baseTypes;
            NamespaceFilter = namespaceFilter;
        }

	}
}
