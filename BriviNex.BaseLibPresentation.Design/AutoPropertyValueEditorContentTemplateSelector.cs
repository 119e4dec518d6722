/*
 * Chooses the editor template for a property value: the boolean template for bool-typed values,
 * otherwise the default template, both taken from EditorResources.
 */
#pragma warning disable 1591

using System;
using System.Windows;
using System.Windows.Controls;

using JetBrains.Annotations;

using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class AutoPropertyValueEditorContentTemplateSelector : DataTemplateSelector
{
    [NotNull]
    private readonly EditorResources _editorResources = new();

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var propertyValue = item as PropertyValue;
        // Uses the runtime type of the current value, and falls back to the property's declared
        // type when the value is null; a non-PropertyValue item gives no type and the default
        // template.
        Type type = propertyValue?.Value?.GetType() ?? propertyValue?.ParentProperty?.PropertyType;
        if (type != null && typeof(bool).IsAssignableFrom(type))
        {
            return _editorResources["BooleanTypeEditorTemplate"] as System.Windows.DataTemplate;
        }
        return _editorResources["DefaultTypeEditorTemplate"] as System.Windows.DataTemplate;
    }


    [UsedImplicitly]
    private void ObjectInvariant()
    {
    }
}

}
