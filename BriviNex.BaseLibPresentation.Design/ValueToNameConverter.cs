/*
 * One-way converter that shows an object's name as returned by GetObjectName; ConvertBack returns
 * Binding.DoNothing, so edits never reach the source.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Windows.Data;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class ValueToNameConverter : IValueConverter
{
    public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        return PresentationComponentModelUtilities.GetObjectName(value);
    }

    public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}

}
