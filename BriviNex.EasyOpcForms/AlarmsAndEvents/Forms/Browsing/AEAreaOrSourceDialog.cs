using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing
{
    /// <summary>
    /// Lets the user browse the areas of an OPC Alarms and Events server and choose an area or a
    /// source.
    /// </summary>
    public class AEAreaOrSourceDialog : ServerElementDialog
    {
        /// <summary>
        /// The chosen area or source; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public AENodeDescriptor NodeDescriptor { get; set; }

        /// <summary>
        /// Whether several areas or sources may be chosen; the tree of this dialog chooses one
        /// either way.
        /// </summary>
        [DefaultValue(false)]
        public bool MultiSelect { get; set; }

        public override void Reset()
        {
            base.Reset();
            NodeDescriptor = null;
            MultiSelect = false;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyAEClient())
            using (var form = new AEAreaOrSourceForm(client, ServerDescriptor, NodeDescriptor))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                NodeDescriptor = form.NodeDescriptor;
                return true;
            }
        }
    }
}
