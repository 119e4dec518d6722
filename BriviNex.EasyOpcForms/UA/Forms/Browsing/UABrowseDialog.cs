using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// Lets the user browse the servers of this machine and their address spaces, and choose a
    /// node.
    /// </summary>
    public class UABrowseDialog : CommonDialog
    {
        /// <summary>
        /// The endpoint of the chosen node; where set before the dialog is shown, it is browsed
        /// first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public UAEndpointDescriptor EndpointDescriptor { get; set; }

        /// <summary>
        /// The chosen node; where set before the dialog is shown with its endpoint, it is selected
        /// first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public UANodeDescriptor NodeDescriptor { get; set; }

        public override void Reset()
        {
            EndpointDescriptor = null;
            NodeDescriptor = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyUAClient())
            using (var form = new UABrowseForm(client, EndpointDescriptor, NodeDescriptor))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                EndpointDescriptor = form.EndpointDescriptor;
                NodeDescriptor = form.NodeDescriptor;
                return true;
            }
        }
    }
}
