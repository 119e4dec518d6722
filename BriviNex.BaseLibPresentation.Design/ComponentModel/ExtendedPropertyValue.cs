/*
 * Gives the property grid a value object for an ExtendedPropertyEntry. Reads and writes go
 * straight to the entry's model property through ComputedValue, so writes are saved as well. Text
 * conversion uses the descriptor's TypeConverter with the current culture. Sub-properties and
 * collection editing are not supported. The source is always reported as a live value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class ExtendedPropertyValue : PropertyValue
    {
        [NotNull]
        private readonly ExtendedPropertyEntry _parentProperty;

        public ExtendedPropertyValue([NotNull] ExtendedPropertyEntry parentProperty)
            : base(Check.PassThroughNonNull(parentProperty, nameof(parentProperty)))
        {
            _parentProperty = parentProperty;
        }

        public override bool CanConvertFromString
        {
            get
            {
                // String input is offered only when the descriptor supplies a converter that
                // accepts strings.
                TypeConverter typeConverter = _parentProperty.ExtendedModelProperty.PropertyDescriptor.Converter;
                return typeConverter != null && typeConverter.CanConvertFrom(typeof(string));
            }
        }

        public override PropertyValueCollection Collection
        {
            get { return null; }
        }

        public override bool HasSubProperties {
            get { return false; }
        }

        public override bool IsCollection
        {
            get { return false; }
        }

        public override bool IsCollectionReadOnly
        {
            get { return false; }
        }

        public override bool IsDefaultValue
        {
            get { return (Source == DependencyPropertyValueSource.DefaultValue); }
        }

        public override bool IsMixedValue
        {
            get { return false; }
        }

        public override PropertyValueSource Source
        {
            get { return DependencyPropertyValueSource.LiveValue; }
        }

        public override PropertyEntryCollection SubProperties
        {
            get { return null; }
        }

        public override bool SupportsSubProperties
        {
            get { return false; }
        }

        public override void ClearValue()
        {
            _parentProperty.ExtendedModelProperty.ClearValue();
        }

        protected override object ConvertStringToValue(string value)
        {
            // Optimization
            if (_parentProperty.ExtendedModelProperty.PropertyType == typeof(string))
                return value;

            if (string.IsNullOrEmpty(value))
                return null;

            TypeConverter converter = _parentProperty.ExtendedModelProperty.PropertyDescriptor.Converter;
            if ((converter != null) && converter.CanConvertFrom(typeof(string)))
            {
                // This uses a null type-descriptor context and the current culture. For example,
                // "42" on an int property becomes 42. Converter exceptions are not caught here.
                return converter.ConvertFromString(
                    null,
                    CultureInfo.CurrentCulture,
                    value);
            }
            return null;
        }

        protected override string ConvertValueToString(object value)
        {
            // The order is: null gives an empty string, strings are returned as-is, then the
            // converter is tried, and finally ToString. A null result also becomes an empty
            // string.
            string result = string.Empty;
            if (value == null)
                return result;

            result = value as string;
            if (result != null)
                return result;

            TypeConverter converter = _parentProperty.ExtendedModelProperty.PropertyDescriptor.Converter;
            if ((converter != null) && converter.CanConvertTo(typeof(string)))
            {
                // Formatting follows the current culture, so 1.5 shows as "1,5" under a culture
                // that uses a decimal comma.
                result = converter.ConvertToString(null, CultureInfo.CurrentCulture, value);
            }
            else
            {
                result = value.ToString();
            }

            return result ?? string.Empty;
        }

        protected override object GetValueCore()
        {
            // Returns the unwrapped value, which is null while nothing is set.
            return _parentProperty.ExtendedModelProperty.ComputedValue;
        }

        protected override void SetValueCore(object value)
        {
            // This goes through ComputedValue and SetValue, so every edit is saved, not just
            // stored.
            _parentProperty.ExtendedModelProperty.ComputedValue = value;
        }

        protected override void ValidateValue(object valueToValidate)
        {
            // Do nothing.
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
