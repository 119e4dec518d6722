using System.Globalization;
using BriviNex.BaseLib.Components;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The colour that a status of a point's value gives, e.g. for the background of the control
    /// that shows it.
    /// </summary>
    public class StatusToColorConverterTests
    {
        [Theory]
        [InlineData("Good", "LightGreen")] // OPC UA
        [InlineData("GoodLocalOverride", "LightGreen")] // OPC DA
        [InlineData("Uncertain 0x40920000", "Yellow")]
        [InlineData("UncertainSubNormal", "Yellow")]
        [InlineData("Bad 0x80340000", "Salmon")]
        [InlineData("BadNotConnected", "Salmon")]
        [InlineData(null, "Salmon")] // the point failed
        public void Convert_GivesTheColourOfTheSeverity(string status, string color)
        {
            using (var converter = new StatusToColorConverter())
                Assert.Equal(color, converter.Convert(status, null, CultureInfo.InvariantCulture));
        }
    }
}
