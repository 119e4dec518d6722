using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Collections.Generic.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="List{T}"/> that compare items by reference.
    /// </summary>
    public static class ListExtension
    {
        public static bool ContainsReference<T>([NotNull] this List<T> list, [CanBeNull] T item)
        {
            return list.FindIndex(element => ReferenceEquals(element, item)) >= 0;
        }

        /// <summary>
        /// Removes the first element that is the item itself.
        /// </summary>
        /// <returns>Whether an element was removed.</returns>
        public static bool RemoveReference<T>([NotNull] this List<T> list, [CanBeNull] T item)
        {
            int index = list.FindIndex(element => ReferenceEquals(element, item));
            if (index < 0)
                return false;
            list.RemoveAt(index);
            return true;
        }
    }
}
