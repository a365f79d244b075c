using System;

namespace Telrotra.Utils.Reflection
{
    /// <summary>
    /// Attribute lookups on a type. Attributes declared on base types count, as long as the
    /// attribute is inheritable.
    /// </summary>
    public static class TypeExtensions
    {
        public static bool HasAttribute<T>(this Type type) where T : Attribute
        {
            return type.IsDefined(typeof(T), true);
        }

        /// <summary>
        /// The first attribute of that type, or null when the type has none.
        /// </summary>
        public static T GetAttribute<T>(this Type type) where T : Attribute
        {
            object[] attributes = type.GetCustomAttributes(typeof(T), true);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
    }
}
