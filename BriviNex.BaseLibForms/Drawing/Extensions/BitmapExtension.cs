/*
 * Makes a greyscale copy of a bitmap by drawing it through a colour matrix onto a new bitmap of
 * the same size. The source bitmap is not changed, and the caller owns the returned one.
 */
using System.Drawing;
using System.Drawing.Imaging;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Drawing.Extensions
{
    public static class BitmapExtension
    {
        /// <returns>A new bitmap of the same size, in shades of grey (by the luminance of each
        /// colour), with the same transparency.</returns>
        [NotNull]
        public static Bitmap MakeGrayscale3([NotNull] this Bitmap bitmap)
        {
            var grayscale = new Bitmap(bitmap.Width, bitmap.Height);
            // Rows stand for the source R, G, B, A and offset, so each output colour channel gets
            // 0.3R+0.59G+0.11B and alpha passes through. For example, pure red (255,0,0) becomes
            // about 77 in each channel.
            var colorMatrix = new ColorMatrix(new[]
            {
                new[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                new[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                new[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 },
            });
            using (Graphics graphics = Graphics.FromImage(grayscale))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(colorMatrix);
                graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
            return grayscale;
        }
    }
}
