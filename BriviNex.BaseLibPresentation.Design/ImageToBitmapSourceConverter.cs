/*
 * Turns a System.Drawing image into a frozen WPF BitmapSource for one-way binding, by way of a
 * copied GDI+ bitmap and a GDI bitmap handle. Input that is not an image, or any exception during
 * conversion, yields null; converting back leaves the source unchanged.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Converts <see cref="System.Drawing.Image" /> to <see cref="BitmapSource" />.
/// </summary>
[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
[ValueConversion(typeof(System.Drawing.Image), typeof(BitmapSource))]
internal class ImageToBitmapSourceConverter: IValueConverter
{

public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
try
{
    var image = value as System.Drawing.Image;
    if (image == null)
        return null;

    BitmapSource bitmapSource;
    // The image is copied into a new Bitmap because GetHbitmap is defined on Bitmap, not on Image;
    // the copy is disposed once the BitmapSource has been built.
    using (var bitmap = new System.Drawing.Bitmap(image))
    {
        var hBitmap = bitmap.GetHbitmap();
        bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
            hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        // Freezing makes the result read-only and usable on threads other than the one that
        // created it.
        bitmapSource.Freeze();
        // The GDI handle is not owned by the BitmapSource, which holds its own copy of the pixels,
        // so it is deleted here.
        NativeMethods.DeleteObject(hBitmap);
    }
    return bitmapSource;
}
catch
{
    // Do nothing
}
return null;
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

}

}
