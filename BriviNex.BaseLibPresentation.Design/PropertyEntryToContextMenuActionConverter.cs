/*
 * Builds the flat list of visible menu actions shown as a context menu for a property-grid entry.
 * When the entry's parent value maps to a model item, a new Selection of that item is wrapped in
 * an editing context; otherwise the Selection already in the entry's context is used. A
 * BindingContextMenuProvider is updated with that context, and its item tree is flattened by
 * ConvertMenuToMenuAction. No usable selection, or any exception, gives null.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Presentation.Design.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design
{
/// <summary>
/// Converts a <see cref="PropertyEntry" /> to a collection of <see cref="MenuAction" />.
/// </summary>
[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyEntryToContextMenuActionConverter: IValueConverter
{

public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
try
{
    var propertyEntry = value as PropertyEntry;
    var modelItem = propertyEntry?.ParentValue?.GetModelProperty()?.GetModelItem();
    Selection selection;
    if (modelItem != null)
    {
        selection = new Selection(modelItem);
        // The provider receives a context built around the new selection instead of
        // propertyEntry.Context itself.
        EditingContext context = new SelectionEditingContext(propertyEntry.Context, selection);
        if (selection.PrimarySelection != null)
        {
            Collection<MenuAction> menuActions = null;
            using (var contextMenuProvider = new BindingContextMenuProvider())
            {
                contextMenuProvider.Update(context);
                if (contextMenuProvider.Items != null)
                    menuActions = ConvertMenuToMenuAction(contextMenuProvider.Items);
            }
            // menuActions stays null when the provider has no items, and the provider is disposed
            // before the value is returned.
            return menuActions;
        }
    }
    else
    {
        selection = propertyEntry?.Context?.Items?.GetValue<Selection>();
        if (selection?.PrimarySelection != null)
        {
            Collection<MenuAction> menuActions = null;
            using (var contextMenuProvider = new BindingContextMenuProvider())
            {
                // Here the entry's own context is passed, because the selection was read from it
                // and needs no wrapping.
                contextMenuProvider.Update(propertyEntry.Context);
                if (contextMenuProvider.Items != null)
                    menuActions = ConvertMenuToMenuAction(contextMenuProvider.Items);
            }
            return menuActions;
        }
    }
}
catch
{
    // Do nothing
}
return null;
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

[NotNull]
private ObservableCollection<MenuAction> ConvertMenuToMenuAction([NotNull] ObservableCollection<MenuBase> items)
{
var menuActions = new ObservableCollection<MenuAction>();
foreach (var item in items)
{
    var action = item as MenuAction;
    if (action != null)
    {
        if (action.Visible)
            menuActions.Add(action);

        continue;
    }

    var group = item as MenuGroup;
    if (group != null)
    {
        if (group.Items != null)
            foreach (var groupItem in ConvertMenuToMenuAction(group.Items))
                menuActions.Add(groupItem);
    }
}
return menuActions;
}

}

}
