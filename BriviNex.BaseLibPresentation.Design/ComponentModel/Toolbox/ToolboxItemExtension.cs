using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// <see cref="ToolboxItem"/> extension methods.
    /// </summary>
    internal static class ToolboxItemExtension
    {
        /// <summary>
        /// The three keys name entries in the item's Properties bag; getters and setters share
        /// them, so renaming one orphans values already stored under the old name.
        /// </summary>
        private const string CategoryPropertyName = "Category";

        private const string ItemTypeNamespacePropertyName = "ItemTypeNamespace";

        private const string ItemTypeOriginalAssemblyLocationPropertyName = "OriginalAssemblyLocation";

        /// <summary>
        /// Gets the category associated with this toolbox item.
        /// </summary>
        [CanBeNull]
        public static string GetCategory([NotNull] this ToolboxItem toolboxItem)
        {
            // The cast yields null when nothing was stored, and throws if the entry holds a value
            // that is not a string.
            return (string)toolboxItem.Properties[CategoryPropertyName];
        }

        /// <summary>
        /// Gets the namespace associated with this toolbox item.
        /// </summary>
        [CanBeNull]
        public static string GetItemTypeNamespace([NotNull] this ToolboxItem toolboxItem)
        {
            return (string)toolboxItem.Properties[ItemTypeNamespacePropertyName];
        }

        /// <summary>
        /// Gets the location of the assembly the <see cref="ToolboxItem"/>'s type lives in.
        /// </summary>
        /// <returns>
        /// A string containing the location of the assembly that the <see cref="ToolboxItem"/>'s type lives in.
        /// </returns>
        [CanBeNull]
        public static string GetItemTypeOriginalAssemblyLocation([NotNull] this ToolboxItem toolboxItem)
        {
            // Holds the file path the item was scanned from, which can differ from where the
            // type's assembly is later resolved.
            return (string)toolboxItem.Properties[ItemTypeOriginalAssemblyLocationPropertyName];
        }

        /// <summary>
        /// Sets the category to associate with this toolbox item.
        /// </summary>
        public static void SetCategory([NotNull] this ToolboxItem toolboxItem, [CanBeNull] string category)
        {
            toolboxItem.Properties[CategoryPropertyName] = category;
        }

        /// <summary>
        /// Sets the namespace to associate with this toolbox item.
        /// </summary>
        public static void SetItemTypeNamespace([NotNull] this ToolboxItem toolboxItem, [CanBeNull] string itemTypeNamespace)
        {
            toolboxItem.Properties[ItemTypeNamespacePropertyName] = itemTypeNamespace;
        }

        /// <summary>
        /// Sets the assembly location to associate with this toolbox item.
        /// </summary>
        public static void SetItemTypeOriginalAssemblyLocation([NotNull] this ToolboxItem toolboxItem, [CanBeNull] string assemblyLocation)
        {
            toolboxItem.Properties[ItemTypeOriginalAssemblyLocationPropertyName] =
                assemblyLocation;
        }
    }
}
