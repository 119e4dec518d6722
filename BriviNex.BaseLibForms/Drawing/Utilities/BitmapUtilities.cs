using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Drawing.Utilities
{
    public static class BitmapUtilities
    {
        /// <returns>A bitmap of the icon; null where there is no icon (e.g. a missing resource).</returns>
        [CanBeNull]
        public static Bitmap FromIcon([CanBeNull] Icon icon)
        {
            return icon?.ToBitmap();
        }
    }
}
