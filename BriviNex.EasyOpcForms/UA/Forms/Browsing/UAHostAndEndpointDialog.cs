using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose a host, and an endpoint among those that its discovery server knows.
    /// </summary>
    public class UAHostAndEndpointDialog : CommonDialog
    {
        /// <summary>
        /// The chosen endpoint; where set before the dialog is shown, its host is listed and it is
        /// selected at first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public UAEndpointDescriptor EndpointDescriptor { get; set; }

        public override void Reset()
        {
            EndpointDescriptor = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyUAClient())
            using (var form = new UAEndpointForm(client, EndpointDescriptor?.Host ?? "localhost", true, EndpointDescriptor))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                EndpointDescriptor = form.EndpointDescriptor;
                return true;
            }
        }
    }
}
