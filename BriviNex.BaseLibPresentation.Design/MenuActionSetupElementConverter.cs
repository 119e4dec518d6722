/*
 * Sets up a WPF element as the visual for a design-time MenuAction: the first binding value
 * supplies the action, the second the CheckBox or TextBlock to fill in. Hidden actions hide the
 * element, and visible ones get a caption, a colour and a click handler. The action is stored in
 * Tag, where the static handlers later read it to set Checked and run Command. Binding.DoNothing
 * is returned, so the converter's whole effect lies in these changes to the element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Interaction;

namespace BriviNex.BaseLib.Presentation.Design
{

[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class MenuActionSetupElementConverter: IMultiValueConverter
{
[CanBeNull]
public object Convert([CanBeNull] object[] values, [CanBeNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
{
if (values == null)
return Binding.DoNothing;
// With fewer than two values, either the action or the element is missing, so nothing is set up.
if (values.Length < 2)
return Binding.DoNothing;
try
{
var menuAction = values[0] as MenuAction;
if (menuAction != null)
{
var uiElement = values[1] as UIElement;
if (uiElement != null)
{
if (!menuAction.Visible)
uiElement.Visibility = Visibility.Hidden;
else
{
var checkBox = uiElement as CheckBox;
if (checkBox != null)
{
// Falls back to Name when no display name is given.
checkBox.Content = menuAction.DisplayName ?? menuAction.Name;
if (menuAction.Enabled)
{
// Taken off first, so a repeated conversion does not add it again.
checkBox.Click -= CheckBox_Click;
checkBox.Click += CheckBox_Click;
}
else
checkBox.Foreground = SystemColors.GrayTextBrush;
checkBox.Tag = menuAction;
var namedObjectMenuAction = menuAction as NamedObjectMenuAction;
if (namedObjectMenuAction != null)
{
// The box follows the action's Checked state, and the subscription is removed on Unloaded so the
// action does not keep holding a handler that refers to the box.
EventHandler<EventArgs> checkedChangedHandler = (sender, e) => checkBox.IsChecked = menuAction.Checked;
namedObjectMenuAction.CheckedChanged += checkedChangedHandler;
checkBox.Unloaded += (sender, e) => namedObjectMenuAction.CheckedChanged -= checkedChangedHandler;
}
}
else
{
var textBlock = uiElement as TextBlock;
if (textBlock != null)
{
textBlock.Text = menuAction.DisplayName ?? menuAction.Name;
// Enabled actions are drawn like links: highlight colour, underline, hand cursor and a mouse-down
// handler.
textBlock.Foreground = menuAction.Enabled ? SystemColors.HighlightBrush : SystemColors.GrayTextBrush;
if (TextDecorations.Underline != null)
textBlock.TextDecorations?.Add(TextDecorations.Underline);
if (menuAction.Enabled)
{
// Taken off first, so a repeated conversion on the same element does not add it again.
textBlock.MouseDown -= TextBlock_MouseDown;
textBlock.MouseDown += TextBlock_MouseDown;
textBlock.Cursor = Cursors.Hand;
}
textBlock.Tag = menuAction;
}
}
}
}
}
}
catch
{
    // Do nothing
}
return Binding.DoNothing;
}

[CanBeNull]
public object[] ConvertBack([CanBeNull] object value, [CanBeNull] Type[] targetTypes, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
{
// Each target gets Binding.DoNothing, so no source value is written back; null target types give
// null.
if (targetTypes == null)
return null;
var length = targetTypes.Length;
var result = new object[length];
for (var i = 0; i < length; i++)
    result[i] = Binding.DoNothing;
return result;
}

private static void TextBlock_MouseDown([NotNull] object sender, [NotNull] MouseButtonEventArgs e)
{
var menuAction = (sender as TextBlock)?.Tag as MenuAction;
menuAction?.Command?.Execute(null);
}

private static void CheckBox_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
{
var checkBox = sender as CheckBox;
var menuAction = checkBox?.Tag as MenuAction;
if (menuAction != null)
{
    // The lifted negation inverts IsChecked, and null falls back to false: IsChecked true gives
    // Checked false, false gives true, and null gives false.
    menuAction.Checked = !checkBox.IsChecked ?? false;
    menuAction.Command?.Execute(null);
}
}

}

}
