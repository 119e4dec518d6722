using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// Describes a property of OPC DA items by its id.
    /// </summary>
    [Serializable]
    public class DAPropertyDescriptor
    {
        private DAPropertyDescriptor([CanBeNull] DAPropertyId propertyId)
        {
            PropertyId = propertyId;
        }

        /// <summary>
        /// A copy of the property descriptor.
        /// </summary>
        public DAPropertyDescriptor([NotNull] DAPropertyDescriptor propertyDescriptor)
            : this(propertyDescriptor.PropertyId)
        {
        }

        /// <summary>
        /// A new descriptor of no property, which its user may change.
        /// </summary>
        [NotNull]
        public static DAPropertyDescriptor Null => new DAPropertyDescriptor((DAPropertyId)null);

        /// <summary>
        /// The property; null for none.
        /// </summary>
        [CanBeNull]
        public DAPropertyId PropertyId { get; set; }

        public static explicit operator DAPropertyDescriptor([CanBeNull] DAPropertyId propertyId)
        {
            return new DAPropertyDescriptor(propertyId);
        }

        public override string ToString()
        {
            return PropertyId?.ToString() ?? "";
        }
    }
}
