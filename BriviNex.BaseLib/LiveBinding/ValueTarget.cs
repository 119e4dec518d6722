using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Where a binding puts the values: a property of a component, named by its path.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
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
        /// The provider that gives the component the property, where it is not the component's
        /// own: the value is set through the provider's Set&lt;TargetPath&gt; method.
        /// </summary>
        [CanBeNull]
        public IExtenderProvider ExtenderProvider { get; set; }

        /// <summary>
        /// The object whose property it is: the component, or the object that it stands for.
        /// </summary>
        [CanBeNull]
        public object TargetObject => (TargetComponent as IObjectProxy)?.ProxiedObject ?? TargetComponent;

        /// <summary>
        /// Sets the property to the value, converted to the property's type.
        /// </summary>
        /// <exception cref="ArgumentException">The component (or the provider) has no property of that name.</exception>
        public void SetValue([CanBeNull] object value)
        {
            if (TargetComponent == null || string.IsNullOrEmpty(TargetPath))
                return;
            if (ExtenderProvider != null)
            {
                MethodInfo setter = ExtenderProvider.GetType().GetMethod("Set" + TargetPath)
                    ?? throw new ArgumentException($"{ExtenderProvider.GetType()} provides no property \"{TargetPath}\".");
                setter.Invoke(ExtenderProvider, new[] { TargetComponent, value });
                return;
            }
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
