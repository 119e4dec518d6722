/*
 * Converts between DateTime and text using the XAML text form, for use wherever this
 * TypeDescriptor converter is applied. ConvertTo serializes a DateTime with XamlServices.Save and
 * keeps only the text between the root element's tags. ConvertFrom wraps trimmed input in a
 * DateTime element and parses it back with XamlServices.Parse. In every other case both directions
 * defer to the base DateTimeConverter.
 */
namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    // --------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------

    [BriviNex.BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class WpfDateTimeConverter : System.ComponentModel.DateTimeConverter
    {
        // ----------------------------------------------------------------------------------------
        // ----------------------------------------------------------------------------------------

        public override object ConvertTo(
            System.ComponentModel.ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value,
            System.Type destinationType)
        {
            BriviNex.BaseLib.Diagnostics.Always.RequiresNotNull(destinationType, nameof(destinationType));

            // Only DateTime-to-string takes the XAML route; every other source and destination
            // pair goes to the base converter.
            if ((destinationType == typeof(string)) && (value is System.DateTime))
            {
                System.DateTime dateTime = (System.DateTime)value;
                // DateTime.MinValue skips the XAML path and is formatted by the base converter
                // instead.
                if (dateTime != System.DateTime.MinValue)
                {
                    // Convert from DateTime to string

                    // We do not know original format - save it to XAML
                    string xamlString = System.Xaml.XamlServices.Save(dateTime);
                    // Extract the XAML content
                    int contentBegin = xamlString.IndexOf(">", System.StringComparison.Ordinal);
                    // The first '>' closes the opening root tag and the last '<' opens the closing
                    // tag. For "<a>xy</a>", contentBegin is 2 and contentEnd is 5, so Substring(3,
                    // 2) yields "xy".
                    int contentEnd = xamlString.LastIndexOf("<", System.StringComparison.Ordinal);
                    return xamlString.Substring(contentBegin + 1, contentEnd - contentBegin - 1);
                }
            }
            // Used for non-string destinations, non-DateTime values and MinValue.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        // ----------------------------------------------------------------------------------------
        // ----------------------------------------------------------------------------------------

        public override object ConvertFrom(
            System.ComponentModel.ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value)
        {
            // Non-string input becomes null, and trimming makes whitespace-only text count as
            // empty, so both skip parsing.
            string stringValue = (value as string)?.Trim();
            if (!string.IsNullOrEmpty(stringValue))
            {
                // Any parse failure is swallowed so the base converter gets a chance at the same
                // input.
                try
                {
                    // Try to parse input as XAML
                    object newValue = System.Xaml.XamlServices.Parse(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "<DateTime xmlns=\"clr-namespace:System;assembly=mscorlib\">{0}</DateTime>",
                            stringValue));
                    // A parse that succeeds but yields something other than a DateTime also falls
                    // through.
                    if (newValue is System.DateTime)
                    {
                        return (System.DateTime)newValue;
                    }
                }
                catch
                {
                    // Not a XAML - ignore
                }
            }
            // Handles null, empty and non-string input, and text that did not parse as a XAML
            // DateTime.
            return base.ConvertFrom(context, culture, value);
        }
        // ----------------------------------------------------------------------------------------
    }
    // --------------------------------------------------------------------------------------------
}
