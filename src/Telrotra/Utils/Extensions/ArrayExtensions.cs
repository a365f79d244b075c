using System;

namespace Telrotra.Utils.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// True when an element equals the item by the type's default equality.
        /// </summary>
        public static bool Contains<T>(this T[] array, T item)
        {
            return Array.IndexOf(array, item) >= 0;
        }

        /// <summary>
        /// The index of the first element that equals the item, or -1 when none does.
        /// </summary>
        public static int IndexOf<T>(this T[] array, T item)
        {
            return Array.IndexOf(array, item);
        }
    }
}
