using System.Collections;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ICollection"/>.
    /// </summary>
    internal static class ICollectionExtension
    {
        /// <summary>
        /// Returns a value indicating whether the collection contains an item of specified type or a subtype.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="type">The type.</param>
        public static bool Contains([NotNull] this ICollection collection, [NotNull] System.Type type)
        {
            // Linear scan; an empty collection always yields false.
            foreach (var item in collection)
            {
                // IsInstanceOfType also matches subtypes and interface implementations, and a null
                // item never matches.
                if (type.IsInstanceOfType(item))
                    return true;
            }
            return false;
        }
    }
}
