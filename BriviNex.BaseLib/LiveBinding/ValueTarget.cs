using System;
using System.ComponentModel;
using System.Globalization;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Where a binding puts the values: a property of a component, named by its path.
    /// </summary>
    public class ValueTarget
    {
        /// <summary>
        /// The component whose property it is.
        /// </summary>
        [CanBeNull]
        public object TargetComponent { get; set; }

        /// <summary>
        /// The name of the property.
        /// </summary>
        [CanBeNull]
        public string TargetPath { get; set; }

        /// <summary>
        /// Sets the property to the value, converted to the property's type.
        /// </summary>
        /// <exception cref="ArgumentException">The component has no property of that name.</exception>
        public void SetValue([CanBeNull] object value)
        {
            if (TargetComponent == null || string.IsNullOrEmpty(TargetPath))
                return;
            PropertyDescriptor property = TypeDescriptor.GetProperties(TargetComponent)[TargetPath]
                ?? throw new ArgumentException($"{TargetComponent.GetType()} has no property \"{TargetPath}\".");
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
            {
                value = property.PropertyType == typeof(string)
                    ? Convert.ToString(value, CultureInfo.CurrentCulture)
                    : property.Converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
            }
            property.SetValue(TargetComponent, value);
        }
    }
}
