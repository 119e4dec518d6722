using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ICollection{T}"/>.
    /// </summary>
    public static class ICollectionExtension
    {
        /// <summary>
        /// Adds the items, in their order, at the end of the collection.
        /// </summary>
        public static void AddRange<T>([NotNull] this ICollection<T> collection, [NotNull] IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
