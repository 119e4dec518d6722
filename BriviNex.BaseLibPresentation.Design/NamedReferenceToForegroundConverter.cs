/*
 * Both directions return Binding.DoNothing, so a binding that uses this converter never changes
 * its target or its source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class NamedReferenceToForegroundConverter: IValueConverter
{

public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

}

}
