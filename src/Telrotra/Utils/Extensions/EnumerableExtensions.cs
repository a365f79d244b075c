using System.Collections.Generic;
using System.Linq;

namespace Telrotra.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// An element picked uniformly at random.
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source)
        {
            IList<T> items = source as IList<T> ?? source.ToList();
            return items[UnityEngine.Random.Range(0, items.Count)];
        }

        /// <summary>
        /// The items joined with ", ", null items written as "null". With brackets the result is
        /// enclosed in "[" and "]", e.g. "[a, b]".
        /// </summary>
        public static string AllToString<T>(this IEnumerable<T> items, bool brackets = false)
        {
            string joined = items == null ? "" : string.Join(", ", items.Select(item => item == null ? "null" : item.ToString()));
            return brackets ? "[" + joined + "]" : joined;
        }
    }
}
