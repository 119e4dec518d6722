using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose an event category of an OPC Alarms and Events server, of any event type.
    /// </summary>
    public class AECategoryDialog : ServerElementDialog
    {
        /// <summary>
        /// The chosen category; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [DefaultValue(0L)]
        public long CategoryId { get; set; }

        /// <summary>
        /// Whether several categories may be chosen; <see cref="CategoryId"/> is the first of them.
        /// </summary>
        [DefaultValue(false)]
        public bool MultiSelect { get; set; }

        public override void Reset()
        {
            base.Reset();
            CategoryId = 0;
            MultiSelect = false;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyAEClient())
            using (var form = new ElementListForm("Choose OPC A&E Category", "ID", "Event type", "Description") { MultiSelect = MultiSelect })
            {
                form.List(() => client.QueryEventCategories(ServerDescriptor, AEEventTypes.All),
                    category => new[] { category.CategoryId.ToString(CultureInfo.InvariantCulture), category.EventType.ToString(), category.Description },
                    category => category.CategoryId == CategoryId);
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                CategoryId = ((AECategoryElement)form.SelectedElement).CategoryId;
                return true;
            }
        }
    }
}
