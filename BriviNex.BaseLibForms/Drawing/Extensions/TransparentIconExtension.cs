using System;
using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Drawing.Extensions
{
    /// <summary>
    /// Makes icons from bitmaps.
    /// </summary>
    public static class TransparentIconExtension
    {
        /// <summary>
        /// An icon of the bitmap, in which the colour of its lower left pixel is transparent.
        /// </summary>
        [NotNull]
        public static Icon ToTransparentIcon([NotNull] this Bitmap bitmap)
        {
            using (var transparent = new Bitmap(bitmap))
            {
                transparent.MakeTransparent(transparent.GetPixel(0, transparent.Height - 1));
                IntPtr handle = transparent.GetHicon();
                // The icon is copied, so that it does not depend on the handle, which is not kept.
                using (Icon icon = Icon.FromHandle(handle))
                    return (Icon)icon.Clone();
            }
        }
    }
}
