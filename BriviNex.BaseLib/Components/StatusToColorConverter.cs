using System;
using System.ComponentModel;
using System.Globalization;
using BriviNex.BaseLib.Data;

namespace BriviNex.BaseLib.Components
{
    /// <summary>
    /// Turns the status of a point's value (<see cref="Connectivity.PointValueChangedEventArgs.Status"/>,
    /// e.g. "Good", "UncertainSubNormal", "Bad 0x80340000") into a colour that shows its severity:
    /// LightGreen for Good, Yellow for Uncertain and Salmon for Bad or no status. The colour is
    /// given by its name, which the target's type converter turns into a WinForms Color or a WPF
    /// Brush.
    /// </summary>
    public class StatusToColorConverter : Component, IDataConverter
    {
        public object Convert(object value, object parameter, CultureInfo culture)
        {
            string status = value as string ?? "";
            if (status.StartsWith("Good", StringComparison.Ordinal))
                return "LightGreen";
            return status.StartsWith("Uncertain", StringComparison.Ordinal) ? "Yellow" : "Salmon";
        }

        /// <exception cref="NotSupportedException">Always: a colour gives no status.</exception>
        public object ConvertBack(object value, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("A colour cannot be converted back into a status.");
        }
    }
}
