using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Design;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="AttributeTableBuilder"/>.
    /// </summary>
    internal static class AttributeTableBuilderExtension
    {
        /// <summary>
        /// Adds new items types attribute for a type, if its "natural" new item types array is known to exist.
        /// </summary>
        /// <param name="builder">The <see cref="AttributeTableBuilder"/>.</param>
        /// <param name="type">The type.</param>
        public static void AddNewItemsTypesFor([NotNull] this AttributeTableBuilder builder,
            [NotNull] System.Type type)
        {
            // A null result means no known item types, and then no attribute is added at all.
            var newItemTypes = NewItemTypesCollectionEditor.GetNewItemTypes(type);
            if (newItemTypes != null)
            {
                // Registers the types offered when new items are created in the collection editor
                // for this type.
                builder.AddCustomAttributes(type, new NewItemTypesAttribute(newItemTypes));
            }
        }

        /// <summary>
        /// Adds new items types attribute for a member (typically property) of specified type,
        /// if its "natural" new item types array is known to exist.
        /// </summary>
        /// <param name="builder">The <see cref="AttributeTableBuilder"/>.</param>
        /// <param name="type">The type.</param>
        /// <param name="memberName">The member (typically property) name.</param>
        public static void AddNewItemsTypesFor([NotNull] this AttributeTableBuilder builder, [NotNull] System.Type type,
            [NotNull] string memberName)
        {
            // Same as the type-level overload but scoped to one member, so only that property's
            // editor gets the types.
            var newItemTypes = NewItemTypesCollectionEditor.GetNewItemTypes(type, memberName);
            if (newItemTypes != null)
            {
                builder.AddCustomAttributes(type, memberName, new NewItemTypesAttribute(newItemTypes));
            }
        }

        /// <summary>
        /// Adds the <see cref="WpfUITypeEditor"/>.
        /// </summary>
        /// <param name="builder">The <see cref="AttributeTableBuilder"/>.</param>
        /// <param name="type">The type for which to define the attribute.</param>
        /// <param name="propertyName">Name of the property of the the type for which to define the attribute.
        /// If <c>null</c>, the attribute is defined for the type itself.</param>
        public static void AddWpfUITypeEditor([NotNull] this AttributeTableBuilder builder, [NotNull] System.Type type,
            [CanBeNull] string propertyName)
        {
            // A null property name attaches the editor to the type itself, so every property of
            // that type gets this editor.
            if (propertyName == null)
            {
                builder.AddCustomAttributes(type,
                    PropertyValueEditor.CreateEditorAttribute(typeof(WpfUITypeEditor)));
            }
            else
            {
                // The property name is not checked here; an unknown name is passed to the builder
                // as is.
                builder.AddCustomAttributes(type, propertyName,
                    PropertyValueEditor.CreateEditorAttribute(typeof(WpfUITypeEditor)));
            }
        }
    }
}
