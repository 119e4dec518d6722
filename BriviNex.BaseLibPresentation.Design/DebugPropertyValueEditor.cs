/*
 * Property value editor whose inline editor is the DebugPropertyValueEditorTemplate from a new
 * EditorResources instance, or null if that resource isn't a DataTemplate.
 */
#pragma warning disable 1591

using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class DebugPropertyValueEditor : PropertyValueEditor
{
    [NotNull]
    private readonly EditorResources _editorResources = new();

    public DebugPropertyValueEditor()
    {
        InlineEditorTemplate = _editorResources["DebugPropertyValueEditorTemplate"] as System.Windows.DataTemplate;
    }

    [UsedImplicitly]
    private void ObjectInvariant()
    {
    }
}

}
