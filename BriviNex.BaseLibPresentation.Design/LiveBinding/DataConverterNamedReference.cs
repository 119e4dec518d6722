using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.Referencing.Internal;
using BriviNex.BaseLib.Data;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    /// <summary>
    /// A reference to a component of the <see cref="IDataConverter"/> type.
    /// </summary>
    [TypeConverter(typeof(AutoExtensibleComponentReferenceConverter<IDataConverter>))]
    [DisplayName("Data Converter Named Reference")]
    [Designable]
    [Serializable]
    [CLSCompliant(true)]
    [ComVisible(false)]
    public sealed class DataConverterNamedReference : NamedReference, IDataConverter
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        public DataConverterNamedReference([NotNull] string name)
            : base(Always.PassThroughNonNull(name, "name"))
        {
        }

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        /// <param name="reference">Reference to the component's object.</param>
        public DataConverterNamedReference(
            [NotNull] string name,
            [NotNull] object reference)
            : base(Always.PassThroughNonNull(name, "name"), Always.PassThroughNonNull(reference, "reference"))
        {
        }

        /// <summary>
        /// Constructor optimized for low overhead, suitable to be used for passing objects through boundary layers.
        /// </summary>
        /// <param name="namedReference">Named reference to use for initialization.</param>
        public DataConverterNamedReference([NotNull] DataConverterNamedReference namedReference)
            : base((NamedReference)Always.PassThroughNonNull(namedReference, "namedReference"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="namedReference">Other named reference to use for initialization.</param>
        public DataConverterNamedReference([NotNull] INamedReference namedReference)
            : base(Always.PassThroughNonNull(namedReference, "namedReference"))
        {
        }

        #region IDataConverter

        /// <summary>
        /// Converts value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, object parameter, CultureInfo culture)
        {
            // Culture is required even though value and parameter may be null, and the check runs
            // before resolution, so a null culture fails whether or not a converter is found.
            Always.RequiresNotNull(culture, "culture");
            // A proxied object that is null or not an IDataConverter makes the result null, which
            // the caller then treats as the valid null value rather than an error.
            return (ProxiedObject as IDataConverter)?.Convert(value, parameter, culture);
        }

        /// <summary>
        /// Converts value back.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, object parameter, CultureInfo culture)
        {
            // Same rule as Convert: culture must be non-null, checked before the proxied object is
            // consulted.
            Always.RequiresNotNull(culture, "culture");
            // Mirrors Convert, so an unresolved or mistyped reference converts back to null in
            // both directions without throwing.
            return (ProxiedObject as IDataConverter)?.ConvertBack(value, parameter, culture);
        }

        #endregion

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        public override object Clone()
        {
            // Overrides the base Clone so the copy keeps the DataConverterNamedReference type and
            // its IDataConverter forwarding.
            return DeepClone();
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        [NotNull]
        private DataConverterNamedReference DeepClone()
        {
            // The argument's static type is DataConverterNamedReference, so overload resolution
            // picks the typed copy constructor over the INamedReference one.
            return new DataConverterNamedReference(this);
        }
    }

}
