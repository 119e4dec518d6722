#region Using directives

using System.Collections.Generic;

using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;

using JetBrains.Annotations;

#endregion


namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ModelProperty"/>.
    /// </summary>
    /// <exclude/>
    internal static class ModelPropertyExtension
    {
        #region Path-related

        /// <summary>
        /// Gets the path of the object as a collection of <see cref="PropertyIdentifier"/>.
        /// </summary>
        /// <param name="modelProperty">The object.</param>
        [NotNull]
        public static IEnumerable<PropertyIdentifier> GetPath([NotNull] this ModelProperty modelProperty)
        {
            // Built from the leaf upwards, inserting at the front, so the result runs root first;
            // for A.B.C it is [A, B, C].
            var path = new List<PropertyIdentifier>();
            var property = modelProperty;
            do
            {
                path.Insert(0, new PropertyIdentifier(property.AttachedOwnerType, property.Name));
                // Climbs through the owning item's source property; the loop ends at an item with
                // no parent or source.
                property = property.Parent?.Source;
            } while (property != null);

            return path;
        }

        #endregion

        #region ModelItem-related

        /// <summary>
        /// Gets the <see cref="ModelItem"/> of the object.
        /// </summary>
        /// <param name="modelProperty">The object.</param>
        /// <returns>
        /// The <see cref="ModelItem"/> of the object.
        /// </returns>
        [CanBeNull]
        public static ModelItem GetModelItem([NotNull] this ModelProperty modelProperty)
        {
            // A non-collection property returns its own value, which may be null.
            if (!modelProperty.IsCollection)
                return modelProperty.Value;

            // else it's a collection, return the parent item of the first item inside the collection.
            // In other words, we are asking the "single selection" question of "What thing is this?"
            return (modelProperty.Collection != null) && (modelProperty.Collection.Count > 0) ? modelProperty.Collection[0]?.Parent : null;
        }
        #endregion
    }
}
