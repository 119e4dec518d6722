/*
 * Chooses how a menu action is shown: checkable menu actions get the check-box template, and
 * anything else, including items that are not a MenuAction, gets the text-block template.
 */
#pragma warning disable 1591

using System.Windows;
using System.Windows.Controls;

using JetBrains.Annotations;

using Microsoft.Windows.Design.Interaction;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class ElementByMenuActionDataTemplateSelector : DataTemplateSelector
{
    [NotNull]
    private readonly EditorResources _editorResources = new();

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var menuAction = item as MenuAction;
        if ((menuAction != null) && (menuAction.Checkable))
        {
            // The as cast yields null when the key holds no DataTemplate.
            return _editorResources["CheckBoxMenuActionTemplateKey"] as DataTemplate;
        }
        return _editorResources["TextBlockMenuActionTemplateKey"] as DataTemplate;
    }


    [UsedImplicitly]
    private void ObjectInvariant()
    {
    }
}

}
