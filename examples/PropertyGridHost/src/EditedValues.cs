using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using JetBrains.Annotations;
using BriviNex.BaseLib.IdentityModel.User;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.ObjectSpace;
using BriviNex.EasyOpc.Design;
using BriviNex.EasyOpc.Forms.Browsing;
using BriviNex.EasyOpc.UA.AddressSpace;
using BriviNex.EasyOpc.UA.Design;
using BriviNex.EasyOpc.UA.Forms.Browsing;
using BriviNex.EasyOpc.UA.OperationModel;

namespace PropertyGridHost
{
    /// <summary>
    /// A value of each type, or kind of property, whose editor no program of the suite shows.
    /// </summary>
    public class EditedValues
    {
        [NotNull]
        public UserIdentity UserIdentity { get; set; } = new UserIdentity();

        /// <summary>
        /// Milliseconds; -1 when disabled (infinite).
        /// </summary>
        [Editor(typeof(OpcMillisecondsInt32Editor), typeof(UITypeEditor))]
        public int Timeout { get; set; } = 5000;

        /// <summary>
        /// Milliseconds; 2147483647 when disabled.
        /// </summary>
        [Editor(typeof(UAMillisecondsDoubleEditor), typeof(UITypeEditor))]
        public double PublishingInterval { get; set; } = 1000;

        public OpcElementType OpcElementType { get; set; } = OpcElementType.Server;

        public UAElementType UAElementType { get; set; } = UAElementType.Endpoint;

        /// <summary>
        /// Shown by its name: an interface would get the reference converter, which shows a node
        /// that is not a component as nothing.
        /// </summary>
        [NotNull]
        [TypeConverter(typeof(TypeConverter))]
        public IDANode DANode { get; set; } = new DANodeElement("Ramp", "Demo.Ramp", false);

        [NotNull]
        [Editor(typeof(EndpointUrlStringEditor), typeof(UITypeEditor))]
        public string EndpointUrl { get; set; } = "";

        [NotNull]
        [Editor(typeof(UANodeIdSetEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(SetConverter))]
        public HashSet<UANodeId> NodeIds { get; set; } = new HashSet<UANodeId>();

        [NotNull]
        public UAMonitoredItemArgumentsCollection MonitoredItems { get; set; } = new UAMonitoredItemArgumentsCollection();

        [NotNull]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public DAValues DataAccess { get; set; } = new DAValues();

        [NotNull]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AEValues AlarmsAndEvents { get; set; } = new AEValues();

        /// <summary>
        /// Shows a set as the grid shows a list: "(Collection)".
        /// </summary>
        private class SetConverter : TypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                return destinationType == typeof(string) && value != null ? "(Collection)" : base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
