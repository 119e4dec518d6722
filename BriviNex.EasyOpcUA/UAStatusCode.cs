using System.Globalization;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// An OPC UA status code.
    /// </summary>
    public struct UAStatusCode
    {
        public UAStatusCode(uint internalValue)
        {
            InternalValue = internalValue;
        }

        /// <summary>
        /// The 32-bit code.
        /// </summary>
        public uint InternalValue { get; }

        public override string ToString()
        {
            return "0x" + InternalValue.ToString("X8", CultureInfo.InvariantCulture);
        }
    }
}
