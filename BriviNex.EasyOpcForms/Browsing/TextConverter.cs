using System;
using System.ComponentModel;
using System.Globalization;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// Shows a descriptor as its text, and makes one of the text typed, with its constructor from a string.
    /// </summary>
    public class TextConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string text ? Activator.CreateInstance(typeof(T), text) : base.ConvertFrom(context, culture, value);
        }
    }
}
