using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// The window of <see cref="UAEndpointDialog"/> and <see cref="UAHostAndEndpointDialog"/>:
    /// a host, and the endpoints that its discovery server knows, to choose one from.
    /// </summary>
    internal class UAEndpointForm : Form
    {
        [NotNull] private readonly EasyUAClient _client;
        [NotNull] private readonly ComboBox _hostComboBox;
        [NotNull] private readonly ListBox _endpointsListBox;
        [NotNull] private readonly Label _errorLabel;
        [NotNull] private readonly Button _okButton;

        /// <param name="client">The client that discovers the endpoints.</param>
        /// <param name="host">The host whose endpoints are listed first.</param>
        /// <param name="hostEditable">Whether the user may choose another host.</param>
        /// <param name="endpointDescriptor">The endpoint selected at first, where it is listed.</param>
        public UAEndpointForm([NotNull] EasyUAClient client, [NotNull] string host, bool hostEditable, [CanBeNull] UAEndpointDescriptor endpointDescriptor)
        {
            _client = client;
            Text = hostEditable ? "Choose OPC UA Host and Endpoint" : "Choose OPC UA Endpoint";
            ClientSize = new Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            _hostComboBox = new ComboBox { Dock = DockStyle.Fill, Enabled = hostEditable, Text = host };
            _hostComboBox.Items.AddRange(new[] { "localhost", Environment.MachineName }.Distinct().Cast<object>().ToArray());
            var discoverButton = new Button { Text = "&Discover", Dock = DockStyle.Right, Visible = hostEditable };
            var hostPanel = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(3) };
            hostPanel.Controls.Add(_hostComboBox);
            hostPanel.Controls.Add(discoverButton);
            hostPanel.Controls.Add(new Label { Text = "&Host:", Dock = DockStyle.Left, Width = 40, TextAlign = ContentAlignment.MiddleLeft });
            _endpointsListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            Controls.Add(_endpointsListBox);
            Controls.Add(hostPanel);
            _okButton = ChooseFormButtons.Add(this, out _errorLabel);

            discoverButton.Click += (sender, e) => Discover();
            _hostComboBox.SelectedIndexChanged += (sender, e) => Discover();
            _endpointsListBox.SelectedIndexChanged += (sender, e) => FollowSelection();
            _endpointsListBox.DoubleClick += (sender, e) =>
            {
                if (_okButton.Enabled)
                    _okButton.PerformClick();
            };
            Discover();
            _endpointsListBox.SelectedItem = endpointDescriptor;
        }

        /// <summary>
        /// The chosen endpoint.
        /// </summary>
        [CanBeNull]
        public UAEndpointDescriptor EndpointDescriptor { get; private set; }

        /// <summary>
        /// The endpoint chosen, and OK, follow the list's selection.
        /// </summary>
        private void FollowSelection()
        {
            EndpointDescriptor = _endpointsListBox.SelectedItem as UAEndpointDescriptor;
            _okButton.Enabled = EndpointDescriptor != null;
        }

        /// <summary>
        /// Lists the endpoints that the discovery server of the host knows, or why there are none.
        /// </summary>
        private void Discover()
        {
            _endpointsListBox.Items.Clear();
            // Mono's ListBox raises no SelectedIndexChanged when it is cleared.
            FollowSelection();
            _errorLabel.Text = "";
            try
            {
                _endpointsListBox.Items.AddRange(_client.DiscoverEndpoints(_hostComboBox.Text).Cast<object>().ToArray());
            }
            catch (UAException exception)
            {
                _errorLabel.Text = exception.Message;
            }
        }
    }
}
