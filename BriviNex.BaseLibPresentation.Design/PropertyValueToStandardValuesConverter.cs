/*
 * Converts a designer property value into the standard values offered by its type converter. It
 * finds the live instance and property descriptor, builds a type descriptor context rooted at the
 * root of the designer selection, and asks the converter for GetStandardValues. Any missing piece
 * or failure gives null.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using JetBrains.Annotations;

using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{

[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyValueToStandardValuesConverter : IValueConverter
{
    public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        try
        {
            var propertyValue = value as PropertyValue;
            if (propertyValue == null)
                return null;
            object instance = WpfDesignUtilities.FindInstance(propertyValue);
            TypeConverter typeConverter = null;
            PropertyEntry property = propertyValue.ParentProperty;
            if (property != null)
            {
                // Without a parent property or a converter there is nothing to list, so the result
                // is null.
                typeConverter = WpfVSxxxxDesignUtilities.GetConverterPropertyValue(property);
            }
            if (typeConverter == null)
                return null;
            PropertyDescriptor propertyDescriptor = WpfDesignUtilities.RetrievePropertyDescriptor(propertyValue, instance);
            // The root object provider gets null when there is no selection root or its live
            // object isn't a DependencyObject.
            var context = new PresentationTypeDescriptorContext(instance, propertyDescriptor, true, true)
            {
                PresentationContext =
                {
                    RootObjectProvider = new RootObjectProvider(propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>(
                        )?.PrimarySelection?.Root?.GetCurrentValue() as DependencyObject),
                }
            };
            return typeConverter.GetStandardValues(context);
        }
        catch (Exception exception)
        {
            // Exceptions go to debug output and the result falls back to null.
            Debug.WriteLine(exception.ToString());
        }
        return null;
    }

    public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        // One-way: nothing flows back to the source.
        return Binding.DoNothing;
    }
}

}
