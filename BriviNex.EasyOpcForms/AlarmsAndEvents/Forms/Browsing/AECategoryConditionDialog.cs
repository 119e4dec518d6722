using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose a category of condition events of an OPC Alarms and Events server, and
    /// a condition of it.
    /// </summary>
    public class AECategoryConditionDialog : ServerElementDialog
    {
        /// <summary>
        /// The chosen category; where set before the dialog is shown, its conditions are listed at
        /// first.
        /// </summary>
        [DefaultValue(0L)]
        public long CategoryId { get; set; }

        /// <summary>
        /// The chosen condition; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public string ConditionName { get; set; }

        public override void Reset()
        {
            base.Reset();
            CategoryId = 0;
            ConditionName = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyAEClient())
            using (var form = new ElementListForm("Choose OPC A&E Condition", "Condition", "Subconditions"))
            {
                form.ShowChoice("&Category:", () => client.QueryEventCategories(ServerDescriptor, AEEventTypes.Condition),
                    category => category.CategoryId == CategoryId,
                    category => form.List(() => client.QueryCategoryConditions(ServerDescriptor, category.CategoryId),
                        condition => new[] { condition.Name, string.Join(", ", condition.SubconditionNames) },
                        condition => condition.Name == ConditionName));
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                CategoryId = ((AECategoryElement)form.Choice).CategoryId;
                ConditionName = ((AEConditionElement)form.SelectedElement).Name;
                return true;
            }
        }
    }
}
