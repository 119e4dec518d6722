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
    }
}
