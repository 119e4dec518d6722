using System;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// Edits a time in milliseconds, an Int32, as <see cref="MillisecondsDoubleEditor"/> does; the
    /// time entered is rounded to whole milliseconds.
    /// </summary>
    public class MillisecondsInt32Editor : MillisecondsDoubleEditor
    {
        protected override double ToMilliseconds(object value)
        {
            return value is int milliseconds ? milliseconds : 0;
        }

        protected override object FromMilliseconds(double milliseconds)
        {
            return (int)Math.Round(Math.Max(int.MinValue, Math.Min(int.MaxValue, milliseconds)), MidpointRounding.AwayFromZero);
        }
    }
}
