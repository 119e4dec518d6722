using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose an event category of an OPC Alarms and Events server, and an attribute
    /// that its events carry.
    /// </summary>
    public class AEAttributeDialog : ServerElementDialog
    {
        /// <summary>
        /// The chosen category; where set before the dialog is shown, its attributes are listed at
        /// first.
        /// </summary>
        [DefaultValue(0L)]
        public long CategoryId { get; set; }

        /// <summary>
        /// The chosen attribute; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [DefaultValue(0L)]
        public long AttributeId { get; set; }

        /// <summary>
        /// Whether several attributes may be chosen; <see cref="AttributeId"/> is the first of them.
        /// </summary>
        [DefaultValue(false)]
        public bool MultiSelect { get; set; }

        public override void Reset()
        {
            base.Reset();
            CategoryId = 0;
            AttributeId = 0;
            MultiSelect = false;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyAEClient())
            using (var form = new ElementListForm("Choose OPC A&E Attribute", "ID", "Description", "Type") { MultiSelect = MultiSelect })
            {
                form.ShowChoice("&Category:", () => client.QueryEventCategories(ServerDescriptor, AEEventTypes.All),
                    category => category.CategoryId == CategoryId,
                    category => form.List(() => client.QueryCategoryAttributes(ServerDescriptor, category.CategoryId),
                        attribute => new[] { attribute.AttributeId.ToString(CultureInfo.InvariantCulture), attribute.Description, attribute.DataType.Name },
                        attribute => attribute.AttributeId == AttributeId));
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                CategoryId = ((AECategoryElement)form.Choice).CategoryId;
                AttributeId = ((AEAttributeElement)form.SelectedElement).AttributeId;
                return true;
            }
        }
    }
}
