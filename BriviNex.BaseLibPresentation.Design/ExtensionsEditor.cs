/*
 * Property value editor whose inline editor is the ExtensionsEditorTemplate from a new
 * EditorResources instance, or null when that resource isn't a DataTemplate.
 */
#pragma warning disable 1591

using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class ExtensionsEditor : PropertyValueEditor
{
    [NotNull]
    private readonly EditorResources _editorResources = new();

    public ExtensionsEditor()
    {
        InlineEditorTemplate = _editorResources["ExtensionsEditorTemplate"] as System.Windows.DataTemplate;
    }

    [UsedImplicitly]
    private void ObjectInvariant()
    {
    }
}

}
