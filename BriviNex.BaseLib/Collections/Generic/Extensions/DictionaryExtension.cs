using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Dictionary{TKey,TValue}"/>.
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// Adds the entry unless the key is there already, which keeps its value.
        /// </summary>
        /// <returns>Whether the entry was added.</returns>
        public static bool TryAddNew<TKey, TValue>([NotNull] this Dictionary<TKey, TValue> dictionary, [NotNull] TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
                return false;
            dictionary.Add(key, value);
            return true;
        }

        /// <summary>
        /// Removes the entries of the keys.
        /// </summary>
        public static void RemoveRange<TKey, TValue>([NotNull] this IDictionary<TKey, TValue> dictionary, [NotNull] IEnumerable<TKey> keys)
        {
            foreach (TKey key in keys)
                dictionary.Remove(key);
        }
    }
}
