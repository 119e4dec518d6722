/*
 * Turns a property value into display text for type T and can place a painted preview of it in a
 * content control. values[0] is the property value. Any WpfPropertiesWindowCommands entry runs
 * against the element after it, and values[2], if it is a ContentControl, receives the preview
 * drawn by the UITypeEditor of T. The IValueConverter passed as parameter does the conversions.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using JetBrains.Annotations;

using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{

[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyValueToStringValueWithPaintValueSupportConverter<T> : IMultiValueConverter
{
    [CanBeNull]
    public object Convert([CanBeNull] object[] values, [CanBeNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        try
        {
            if (values == null)
                return null;
            if (values.Length < 1)
                return null;
            // Every commands entry in the array runs, targeting the next element when that is a
            // FrameworkElement and null otherwise; commands at the last index, for example, get
            // null.
            for (var i = 0; i < values.Length; i++)
            {
                var value = values[i];
                if (value is WpfPropertiesWindowCommands)
                {
                    var command = (WpfPropertiesWindowCommands)value;
                    var nextElement = i + 1 < values.Length ? values[i + 1] as FrameworkElement : null;
                    WpfPropertiesWindowUtilities.DoCommands(command, nextElement);
                }
            }
            var converter = parameter as IValueConverter;
            var contentControl = values.Length > 2 ? values[2] as ContentControl : null;
            if (contentControl != null)
            {
                if (converter != null)
                {
                    // First converts values[0] to T so the editor can paint it, then converts that
                    // T value to the target type for the text.
                    object forPainting = converter.Convert(values[0], typeof(T), null, culture);
                    var editor = TypeDescriptor.GetEditor(typeof(T), typeof(UITypeEditor)) as UITypeEditor;
                    if (editor != null)
                    {
                        object paintValue = UITypeEditorButton.CreateImage(editor, null, forPainting);
                        contentControl.Content = paintValue;
                        return converter.Convert(forPainting, targetType, null, culture);
                    }
                }
                // With no converter, or no UITypeEditor for T, the preview is cleared.
                contentControl.Content = null;
            }
            if (converter != null)
            {
                return converter.Convert(values[0], targetType, null, culture);
            }
            // Without a converter the raw value passes through unchanged.
            return values[0];
        }
        catch (Exception exception)
        {
            Debug.WriteLine(exception.ToString());
        }
        return null;
    }

    [CanBeNull]
    public object[] ConvertBack([CanBeNull] object value, [CanBeNull] Type[] targetTypes, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        return DoNothingMultiValueConverter.DoNothing(targetTypes);
    }
}

}
