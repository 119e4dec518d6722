/*
 * Binds to the runtime type of the bound object, and to null for a null value; conversion back
 * leaves the source untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Value converter of component to type.
/// </summary>
internal class InstanceToTypeConverter: IValueConverter
{

public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return value?.GetType();
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}
}

}
