using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// Multi-binding pass-through: it runs any property-window commands found among the values,
    /// then returns or converts the first value.
    /// </summary>
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class ConcatMultiValueConverter : IMultiValueConverter
    {
        // Returns:
        //     Returns a converted value.  If the method returns null, the valid null value
        //     is used.A return value of System.Windows.Data.Binding.DoNothing indicates that
        //     the binding does not transfer the value or use the System.Windows.Data.Binding.FallbackValue
        //     or the System.Windows.Data.Binding.TargetNullValue.
        [CanBeNull]
        public object Convert(
             [CanBeNull] object[] values,
             [CanBeNull] Type targetType,
             [CanBeNull] object parameter,
             [CanBeNull] System.Globalization.CultureInfo culture)
        {
            if (values == null)
                return null;
            if (values.Length < 1)
                return null;

            try
            {
                // Handle the command objects in the array
                for (var i = 0; i < values.Length; i++)
                {
                    var value = values[i];
                    if (value is WpfPropertiesWindowCommands)
                    {
                        var command = (WpfPropertiesWindowCommands)value;
                        // The next item in the sequence is supposedly the UI element whose ancestors are to be searched for "properties window" / master context
                        var nextElement = ((i + 1 < values.Length) ? values[i + 1] as FrameworkElement : null);
                        WpfPropertiesWindowUtilities.DoCommands(command, nextElement);
                    }
                }

                // Delegate the conversion (if possible) - at position "0"
                var converter = parameter as IValueConverter;
                if (converter != null)
                    return converter.Convert(values[0], targetType, null, culture);

                // Return the object at position "0"
                return values[0];
            }
            catch
            {
                // Ignore all exceptions
            }

            // Any exception, from a command or the inner converter, becomes null, which the
            // binding treats as its null value.
            return null;
        }

        // Returns:
        //     An array of values that have been converted from the target value back to the
        //     source values.
        [CanBeNull]
        public object[] ConvertBack([CanBeNull] object value, [CanBeNull] Type[] targetTypes, [CanBeNull] object parameter,
            [CanBeNull] System.Globalization.CultureInfo culture)
        {
            return DoNothingMultiValueConverter.DoNothing(targetTypes);
        }
    }
}
