using System;
using System.Globalization;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// An OPC Data Access quality, decoded from its 16-bit code. The low byte is laid out as
    /// QQSSSSLL: the quality, its substatus and the limit; the high byte is vendor-specific.
    /// </summary>
    public class DAQuality
    {
        private const int QualityMask = 0xC0;
        private const int StatusMask = 0xFC;
        private const int LimitMask = 0x03;

        private readonly int _code;

        /// <param name="code">The 16-bit quality code.</param>
        public DAQuality(int code)
        {
            _code = code;
        }

        /// <summary>
        /// The quality code as text, in the current culture.
        /// </summary>
        /// <exception cref="FormatException">The text is not a number.</exception>
        /// <exception cref="OverflowException">The number is not a 16-bit code (0 to 65535).</exception>
        [NotNull]
        public static DAQuality Parse([NotNull] string text)
        {
            return new DAQuality(ushort.Parse(text, NumberStyles.Integer, CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// The quality: Good, Uncertain or Bad (or Invalid).
        /// </summary>
        public DAQualityChoice QualityChoice => (DAQualityChoice)(_code & QualityMask);

        /// <summary>
        /// The substatus, together with the quality that it belongs to.
        /// </summary>
        public DAStatusChoice StatusChoice => (DAStatusChoice)(_code & StatusMask);

        /// <summary>
        /// The limit: None, Low, High or Constant.
        /// </summary>
        public DALimitChoice LimitChoice => (DALimitChoice)(_code & LimitMask);
    }

    /// <summary>
    /// The quality bits (QQ) of an OPC DA quality.
    /// </summary>
    public enum DAQualityChoice
    {
        Bad = 0x00,
        Uncertain = 0x40,
        Invalid = 0x80,
        Good = 0xC0,
    }

    /// <summary>
    /// The quality and substatus bits (QQSSSS) of an OPC DA quality.
    /// </summary>
    public enum DAStatusChoice
    {
        BadNonspecific = 0x00,
        BadConfigurationError = 0x04,
        BadNotConnected = 0x08,
        BadDeviceFailure = 0x0C,
        BadSensorFailure = 0x10,
        BadLastKnownValue = 0x14,
        BadCommunicationFailure = 0x18,
        BadOutOfService = 0x1C,
        BadWaitingForInitialData = 0x20,
        UncertainNonspecific = 0x40,
        UncertainLastUsableValue = 0x44,
        UncertainSensorNotAccurate = 0x50,
        UncertainEUExceeded = 0x54,
        UncertainSubNormal = 0x58,
        GoodNonspecific = 0xC0,
        GoodLocalOverride = 0xD8,
    }

    /// <summary>
    /// The limit bits (LL) of an OPC DA quality.
    /// </summary>
    public enum DALimitChoice
    {
        None = 0,
        Low = 1,
        High = 2,
        Constant = 3,
    }
}
