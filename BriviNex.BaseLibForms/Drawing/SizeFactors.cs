using System.Drawing;

namespace BriviNex.BaseLib.Drawing
{
    /// <summary>
    /// Factors by which a window is made larger than its standard size.
    /// </summary>
    public static class SizeFactors
    {
        /// <summary>
        /// Twice the area: each side times the square root of 2.
        /// </summary>
        public static readonly SizeF Large = new SizeF(1.414214f, 1.414214f);
    }
}
