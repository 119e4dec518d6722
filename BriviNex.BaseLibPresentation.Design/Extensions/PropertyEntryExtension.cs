using System.Linq;

using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="PropertyEntry"/> class.
    /// </summary>
    internal static class PropertyEntryExtension
    {
        #region Context-related

        /// <summary>
        /// Gets the primary selection context item.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static ModelItem GetPrimarySelection([NotNull] this PropertyEntry propertyEntry)
        {
            // Each step may be missing outside a live designer context, so null means "no
            // selection available" rather than an error.
            return propertyEntry.Context?.Items?.
                GetValue<Selection>()?.
                PrimarySelection;
        }

        #endregion

        #region ModelProperty-related

        /// <summary>
        /// Gets the <see cref="ModelProperty"/> of the property entry.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static ModelProperty GetModelProperty([NotNull] this PropertyEntry propertyEntry)
        {
            // When several objects are selected, ModelProperties holds one entry per object; only
            // the first is used.
            return propertyEntry.ModelProperties?.FirstOrDefault();
        }

        #endregion

        #region ModelItem-related

        /// <summary>
        /// Gets the <see cref="ModelItem"/> of the property entry.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static ModelItem GetModelItem([NotNull] this PropertyEntry propertyEntry)
        {
            // Null propagates: no model property means no model item.
            return GetModelProperty(propertyEntry)?.GetModelItem();
        }

        #endregion
    }
}
