using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Annotations;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.Design.AlarmsAndEvents;
using BriviNex.EasyOpc.Forms.Browsing;

namespace PropertyGridHost
{
    /// <summary>
    /// A property of an OPC DA item, with the server and the item whose properties its editor lists.
    /// </summary>
    public class DAValues
    {
        [NotNull]
        [TypeConverter(typeof(TextConverter<ServerDescriptor>))]
        public ServerDescriptor ServerDescriptor { get; set; } = new ServerDescriptor("opcda:BriviNex.KitServer.2");

        [NotNull]
        [TypeConverter(typeof(TextConverter<DANodeDescriptor>))]
        public DANodeDescriptor NodeDescriptor { get; set; } = new DANodeDescriptor("Demo.Ramp");

        [CanBeNull]
        public DAPropertyId PropertyId { get; set; }

        public override string ToString() => "";
    }

    /// <summary>
    /// The values of an OPC Alarms and Events server that its editors choose: the condition and
    /// attribute editors list those of the category, the subcondition editor those of the condition.
    /// </summary>
    public class AEValues
    {
        [NotNull]
        [TypeConverter(typeof(TextConverter<ServerDescriptor>))]
        public ServerDescriptor ServerDescriptor { get; set; } = new ServerDescriptor("opcae:BriviNex.KitEventServer.2");

        [Editor(typeof(AECategoryEditor), typeof(UITypeEditor))]
        public long CategoryId { get; set; }

        [NotNull]
        [Editor(typeof(AEConditionEditor), typeof(UITypeEditor))]
        public string ConditionName { get; set; } = "";

        [NotNull]
        [Editor(typeof(AESubconditionEditor), typeof(UITypeEditor))]
        public string SubconditionName { get; set; } = "";

        [Editor(typeof(AEAttributeEditor), typeof(UITypeEditor))]
        public long AttributeId { get; set; }

        [NotNull]
        public AENodeDescriptor NodeDescriptor { get; set; } = new AENodeDescriptor("");

        public override string ToString() => "";
    }
}
