using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// Identifies a property of OPC DA items by the number that OPC gives it, e.g. 1 for the
    /// item's canonical data type, 101 for its description.
    /// </summary>
    [Serializable]
    [Editor("BriviNex.EasyOpc.Design.DataAccess.DAPropertyIdEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public class DAPropertyId
    {
        public DAPropertyId(long internalValue)
        {
            InternalValue = internalValue;
        }

        /// <summary>
        /// A copy of the property id.
        /// </summary>
        public DAPropertyId(DAPropertyId propertyId)
            : this(propertyId.InternalValue)
        {
        }

        /// <summary>
        /// The number of the property; 0 for none.
        /// </summary>
        public long InternalValue { get; }

        public override string ToString()
        {
            return InternalValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
