/*
 * Converts a property-grid PropertyValue to display text and falls back to the text of a default
 * instance when the value is unset. A non-null Value or a non-empty StringValue returns
 * StringValue. Otherwise it creates an instance of the model property's type with its
 * parameterless constructor through TypeDescriptor, takes its ToString, disposes it if it is
 * disposable, and returns that text. Any exception, and every missing piece, gives null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    internal class PropertyValueToStringValueWithDefaultConverter : IValueConverter
    {
        public object Convert(
            object value,
            [CanBeNull] Type targetType,
            object parameter,
            [CanBeNull] CultureInfo culture)
        {
            try
            {
                // Arguments
                var propertyValue = value as PropertyValue;
                if (propertyValue == null)
                    return null;

                // With a non-null Value, StringValue is returned even when it is empty.
                if (propertyValue.Value != null)
                    return propertyValue.StringValue;

                if (!string.IsNullOrEmpty(propertyValue.StringValue))
                    return propertyValue.StringValue;

                var modelProperty = propertyValue.GetModelProperty();
                var propertyType = modelProperty?.PropertyType;
                if (propertyType == null)
                    return null;

                // A type that cannot be constructed this way throws, and the catch below turns
                // that into null.
                var instance = TypeDescriptor.CreateInstance(null, propertyType, new Type[0], new object[0]);
                var result = instance?.ToString();
                (instance as IDisposable)?.Dispose();
                return result;
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            return null;
        }

        public object ConvertBack(
            object value,
            [CanBeNull] Type targetType,
            object parameter,
            [CanBeNull] CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
