using System;
using System.Runtime.InteropServices;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Frees a GDI object, e.g. the bitmap handle of Bitmap.GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
