/*
 * Checks that DAQuality.Parse reads a decimal quality word into its quality, substatus and limit
 * fields. It also checks that text which is not a number, or which exceeds 16 bits, throws.
 */
using System;
using BriviNex.EasyOpc.DataAccess;
using Xunit;

namespace BriviNex.Tests.EasyOpc
{
    /// <summary>
    /// The decoding that the quality decoder's Decode button does, from the text typed.
    /// </summary>
    public class DAQualityTests
    {
        /// <summary>
        /// In the OPC DA quality word, the low byte holds the quality in bits 7-6, the substatus in
        /// bits 5-2 and the limit in bits 1-0. For example, 218 is 0xDA, which splits into 11, 0110
        /// and 10. 4800 is 0x12C0, and only its low byte 0xC0 sets the fields.
        /// </summary>
        [Theory]
        [InlineData("218", DAQualityChoice.Good, DAStatusChoice.GoodLocalOverride, DALimitChoice.High)]
        [InlineData("85", DAQualityChoice.Uncertain, DAStatusChoice.UncertainEUExceeded, DALimitChoice.Low)]
        [InlineData("27", DAQualityChoice.Bad, DAStatusChoice.BadCommunicationFailure, DALimitChoice.Constant)]
        // The vendor-specific high byte leaves the fields alone.
        [InlineData("4800", DAQualityChoice.Good, DAStatusChoice.GoodNonspecific, DALimitChoice.None)]
        public void Parse_GivesTheQualitySubstatusAndLimit(string text, DAQualityChoice quality, DAStatusChoice status, DALimitChoice limit)
        {
            DAQuality daQuality = DAQuality.Parse(text);

            Assert.Equal(quality, daQuality.QualityChoice);
            Assert.Equal(status, daQuality.StatusChoice);
            Assert.Equal(limit, daQuality.LimitChoice);
        }

        [Fact]
        public void Parse_RejectsTextThatIsNotA16BitNumber()
        {
            Assert.Throws<FormatException>(() => DAQuality.Parse("good"));
            // 65536 is one past the 16-bit maximum of 65535, so it overflows instead of failing to
            // parse.
            Assert.Throws<OverflowException>(() => DAQuality.Parse("65536"));
        }
    }
}
