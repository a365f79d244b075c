using System.Collections.Generic;

namespace Telrotra.Utils.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the entry, or overwrites the value when the key is already there.
        /// </summary>
        public static void SetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Adds an empty list under the key when the key is absent; an existing list is kept.
        /// </summary>
        public static void Ensure<TKey, TItem>(this IDictionary<TKey, List<TItem>> dictionary, TKey key)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, new List<TItem>());
            }
        }
    }
}
