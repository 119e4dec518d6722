/*
 * Maps a boolean "is default" flag to a font weight: true gives Normal and false gives Bold.
 */
using System;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class IsDefaultToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(FontWeight))
            {
                if (value is bool)
                {
                    var isDefault = (bool)value;
                    return isDefault ? FontWeights.Normal : FontWeights.Bold;
                }
            }
            // Any other target type, or a value that is not a boolean, returns Binding.DoNothing,
            // which leaves the target untouched; ConvertBack always does the same.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
