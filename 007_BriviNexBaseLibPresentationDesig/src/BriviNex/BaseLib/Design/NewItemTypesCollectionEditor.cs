using System;
using System.ComponentModel.Design;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// A collection editor that offers the types of new items given for the collection's type or
    /// property.
    /// </summary>
    public class NewItemTypesCollectionEditor : CollectionEditor
    {
        public NewItemTypesCollectionEditor([NotNull] Type type)
            : base(type)
        {
        }

        /// <returns>The types of new items of a collection of the type: its item type, when it
        /// can be created; null when there is none.</returns>
        [CanBeNull]
        public static Type[] GetNewItemTypes([NotNull] Type type)
        {
            // As the collection editor does: the type of the collection's indexer.
            Type itemType = type.GetProperty("Item", new[] { typeof(int) })?.PropertyType;
            if (itemType == null || itemType == typeof(object) || itemType.IsAbstract || itemType.IsInterface)
                return null;
            return new[] { itemType };
        }

        /// <returns>The types of new items of the collection in the type's property; null when
        /// there is none.</returns>
        [CanBeNull]
        public static Type[] GetNewItemTypes([NotNull] Type type, [NotNull] string memberName)
        {
            Type propertyType = type.GetProperty(memberName, BindingFlags.Public | BindingFlags.Instance)?.PropertyType;
            return propertyType == null ? null : GetNewItemTypes(propertyType);
        }
    }
}
