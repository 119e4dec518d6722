using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose an endpoint among those that the discovery server of one host knows.
    /// </summary>
    public class UAEndpointDialog : CommonDialog
    {
        /// <summary>
        /// The host whose endpoints are listed; this machine by default.
        /// </summary>
        [NotNull]
        [DefaultValue("localhost")]
        public string DiscoveryHost { get; set; } = "localhost";

        /// <summary>
        /// The chosen endpoint; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public UAEndpointDescriptor EndpointDescriptor { get; set; }

        public override void Reset()
        {
            DiscoveryHost = "localhost";
            EndpointDescriptor = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyUAClient())
            using (var form = new UAEndpointForm(client, DiscoveryHost, false, EndpointDescriptor))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                EndpointDescriptor = form.EndpointDescriptor;
                return true;
            }
        }
    }
}
