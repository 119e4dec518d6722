/*
 * Pass-through value converter for tracing bindings. In both directions it shows a message box
 * with the call direction, the target type's name and the value, then returns the value unchanged.
 */
using System;
using System.Windows.Data;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Testing;

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib.Presentation.Design
{
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    internal class DebugValueConverter : IValueConverter
    {
        public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] System.Globalization.CultureInfo culture)
        {
            // A null target type is shown as "(nullType)" instead of throwing.
            GlobalMessageBox.Show("DebugValueConverter.Convert.Value " + (targetType?.Name ?? "(nullType)"), value);
            return value;
        }

        public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] System.Globalization.CultureInfo culture)
        {
            GlobalMessageBox.Show("DebugValueConverter.ConvertBack.Value " + (targetType?.Name ?? "(nullType)"), value);
            return value;
        }
    }
}
