using System.Globalization;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Data
{
    /// <summary>
    /// Converts the values that a binding carries, with no tie to a UI toolkit.
    /// </summary>
    public interface IDataConverter
    {
        /// <returns>The converted value; null for the target's null value.</returns>
        [CanBeNull]
        object Convert([CanBeNull] object value, [CanBeNull] object parameter, [NotNull] CultureInfo culture);

        /// <returns>The value converted back; null for the source's null value.</returns>
        [CanBeNull]
        object ConvertBack([CanBeNull] object value, [CanBeNull] object parameter, [NotNull] CultureInfo culture);
    }
}
