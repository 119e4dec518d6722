/*
 * Inline property editor whose template is taken from the shared editor resources by key when it
 * is constructed. If the entry is missing or is not a DataTemplate, the cast leaves the inline
 * template null.
 */
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class ReferenceStandardValuesEditor : PropertyValueEditor
    {
        [NotNull]
        private readonly EditorResources _editorResources = new EditorResources();

        public ReferenceStandardValuesEditor()
        {
            Contract.Ensures(_editorResources != null);

            this.InlineEditorTemplate = _editorResources["ReferenceStandardValuesEditorTemplate"] as System.Windows.DataTemplate;
        }

        // ReSharper disable once InconsistentNaming
        [UsedImplicitly]
        private void ObjectInvariant()
        {
            // The resources field is readonly and set by its initializer, so this holds for the
            // object's whole life.
            Contract.Invariant(_editorResources != null);
        }
    }
}
