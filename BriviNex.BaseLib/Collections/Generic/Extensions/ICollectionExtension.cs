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

        /// <summary>
        /// Adds the item unless the collection contains it already.
        /// </summary>
        /// <returns>Whether the item was added.</returns>
        public static bool TryAddNew<T>([NotNull] this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
                return false;
            collection.Add(item);
            return true;
        }
    }
}
