using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Drawing.Extensions
{
    public static class ImageExtension
    {
        /// <returns>A copy of the image whose background, the colour of its bottom left pixel, is transparent.</returns>
        [NotNull]
        public static Image AsTransparent([NotNull] this Image image)
        {
            var bitmap = new Bitmap(image);
            bitmap.MakeTransparent(bitmap.GetPixel(0, bitmap.Height - 1));
            return bitmap;
        }
    }
}
