/*
 * Property editor that shows its value through an inline DataTemplate found by key in the shared
 * editor resources. The lookup happens once, in the constructor, and a failed cast yields a null
 * template.
 */
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class WpfUITypeEditor : PropertyValueEditor
    {
        [NotNull]
        private readonly EditorResources _editorResources = new EditorResources();

        public WpfUITypeEditor()
        {
            Contract.Ensures(_editorResources != null);

            this.InlineEditorTemplate = _editorResources["WpfUITypeEditorTemplate"] as System.Windows.DataTemplate;
        }

        // ReSharper disable once InconsistentNaming
        [UsedImplicitly]
        private void ObjectInvariant()
        {
            // Cannot fail after construction, since the readonly field is set once by its
            // initializer.
            Contract.Invariant(_editorResources != null);
        }
    }
}
