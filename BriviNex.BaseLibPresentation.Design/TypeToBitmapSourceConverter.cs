/*
 * One-way converter from a Type to a bitmap source: it takes the type's image via GetImageOf and
 * hands it to a new ImageToBitmapSourceConverter with the same target type, parameter and culture.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using JetBrains.Annotations;

using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{

[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class TypeToBitmapSourceConverter : IValueConverter
{
    public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        // A value that is not a Type passes null on to the image converter.
        var type = value as Type;
        return new ImageToBitmapSourceConverter().Convert(type?.GetImageOf(), targetType, parameter, culture);
    }

    public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}

}
