using System;
using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Builds custom toolbox item types declared by ToolboxItemAttribute; every failure results in
    /// null, never an exception.
    /// </summary>
    internal static class ToolboxItemUtilities
    {
        /// <summary>
        /// Creates a <see cref="ToolboxItem"/>.
        /// </summary>
        [CanBeNull]
        public static ToolboxItem CreateToolboxItem([NotNull] Type toolboxItemType, [NotNull] Type itemType)
        {
            try
            {
                // This is made somewhat difficult, because there seem to be no standard convention on how the constructors
                // are to be ordered...

                // First, we try the constructor with itemType,
                var constructor = toolboxItemType.GetConstructor(new[] { typeof(Type) });
                var toolboxItem = constructor?.Invoke(new object[] { itemType }) as ToolboxItem;

                // If not possible, then we try the parameterless constructor, and initialize the item with itemType
                if (toolboxItem == null)
                {
                    toolboxItem = Activator.CreateInstance(toolboxItemType) as ToolboxItem;
                    toolboxItem?.Initialize(itemType);
                }

                return toolboxItem;
            }
            catch
            {
                // Ignore exceptions.
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="ToolboxItem"/>.
        /// </summary>
        [CanBeNull]
        public static ToolboxItem CreateToolboxItem([NotNull] ToolboxItemAttribute toolboxItemAttribute, [NotNull] Type itemType)
        {
            Type toolboxItemType;
            var wpfToolboxItemAttribute = toolboxItemAttribute as WpfToolboxItemAttribute;
            // For the WPF attribute the WPF-specific item type is used instead of the general one.
            toolboxItemType = wpfToolboxItemAttribute is not null
                ? wpfToolboxItemAttribute.ToolboxItemTypeForWpf
                : toolboxItemAttribute.ToolboxItemType;
            // A null item type returns null, and the caller builds a plain item.
            if (toolboxItemType != null)
            {
                return CreateToolboxItem(toolboxItemType, itemType);
            }
            return null;
        }
    }
}
