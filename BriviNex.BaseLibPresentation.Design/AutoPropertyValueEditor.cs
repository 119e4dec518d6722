/*
 * Property value editor that takes its inline editor template from the EditorResources dictionary.
 */
#pragma warning disable 1591

using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class AutoPropertyValueEditor : PropertyValueEditor
{
    [NotNull]
    private readonly EditorResources _editorResources = new();

    public AutoPropertyValueEditor()
    {
        // The as cast leaves the template null if the key is missing or its resource is not a
        // DataTemplate.
        InlineEditorTemplate = _editorResources["AutoPropertyValueEditorTemplate"] as System.Windows.DataTemplate;
    }

    [UsedImplicitly]
    private void ObjectInvariant()
    {
    }
}

}
