using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Windows.Design.PropertyEditing;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    /// <summary>
    /// Inline editor for a composed binding bag; the dialog opens the live-binding editor for the
    /// selected element.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "WPF")]
    internal class ComposedBindingBagEditor : DialogPropertyValueEditor
    {
        /// <summary>
        /// Refresher that may be used to refresh the value(s) displayed on the right side of the properties window.
        /// </summary>
        /// <value>
        /// The <see cref="Refresher"/>.
        /// </value>
        [NotNull]
        public Refresher Refresher { get; } = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposedBindingBagEditor"/> class.
        /// </summary>
        public ComposedBindingBagEditor()
        {
            // The template comes from shared editor resources; a missing key leaves a null inline
            // template.
            this.InlineEditorTemplate = this._editorResources["ComposedBindingBagEditorTemplate"] as System.Windows.DataTemplate;
        }

        #region DialogPropertyValueEditor Members

        /// <summary>
        /// Shows a dialog to edit the common value.
        /// </summary>
        /// <param name="propertyValue">
        /// The editor's <see cref="PropertyValue"/>.
        /// </param>
        /// <param name="commandSource">
        /// The editor's command source.
        /// </param>
        public override void ShowDialog(PropertyValue? propertyValue, System.Windows.IInputElement? commandSource)
        {
            if (propertyValue is null)
                return;

            // Resolves the object behind the property value so the editor is opened for its name.
            var instance = WpfDesignUtilities.FindInstance(propertyValue);

            // Edit an element
            BindingContextMenuProvider.InternalAllEditLiveBindingsWithException(propertyValue.ParentProperty?.Context,
                propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>(),
                PresentationComponentModelUtilities.GetObjectName(instance));

            // Tells the properties window to show the changed bindings after the dialog closes.
            this.Refresher.RaiseRefresh();
        }

        #endregion

        #region Private Fields

        [NotNull]
        private readonly EditorResources _editorResources = new();

        #endregion

        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
