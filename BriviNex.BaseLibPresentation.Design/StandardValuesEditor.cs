/*
 * Inline editor for standard values that takes its DataTemplate from the shared editor resources
 * by key during construction. A missing or non-template entry leaves the inline template null
 * instead of throwing.
 */
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class StandardValuesEditor : PropertyValueEditor
    {
        [NotNull]
        private readonly EditorResources _editorResources = new EditorResources();

        public StandardValuesEditor()
        {
            Contract.Ensures(_editorResources != null);

            this.InlineEditorTemplate = _editorResources["StandardValuesEditorTemplate"] as System.Windows.DataTemplate;
        }

        // ReSharper disable once InconsistentNaming
        [UsedImplicitly]
        private void ObjectInvariant()
        {
            // Holds because the readonly resources field is assigned only by its initializer,
            // before the constructor body runs.
            Contract.Invariant(_editorResources != null);
        }
    }
}
