/*
 * Lists the endpoints that local discovery finds as the roots of a tree, and browses the data
 * nodes of an endpoint's server only when that endpoint is first expanded. Selecting a data node
 * sets both descriptor properties and enables OK; selecting any other node clears them and
 * disables OK. The constructor attaches its handlers before it expands the initial endpoint and
 * selects the initial node, so the start-up state is filled through the same browse and selection
 * paths as a user's clicks.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// The window of <see cref="UABrowseDialog"/>: the endpoints in a tree, each with the nodes of
    /// its server under it.
    /// </summary>
    internal class UABrowseForm : Form
    {
        /// <summary>
        /// Kept to browse when an endpoint is expanded; the form never disposes it, and
        /// UABrowseDialog disposes it after the form closes.
        /// </summary>
        [NotNull] private readonly EasyUAClient _client;
        [NotNull] private readonly TreeView _treeView;
        [NotNull] private readonly Button _okButton;

        /// <param name="client">The client that browses.</param>
        /// <param name="endpointDescriptor">The endpoint expanded at first, or null.</param>
        /// <param name="nodeDescriptor">The node of that endpoint selected at first, or null.</param>
        public UABrowseForm([NotNull] EasyUAClient client, [CanBeNull] UAEndpointDescriptor endpointDescriptor, [CanBeNull] UANodeDescriptor nodeDescriptor)
        {
            _client = client;
            Text = "Browse OPC UA";
            ClientSize = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottomPanel.Controls.Add(_okButton);
            bottomPanel.Controls.Add(cancelButton);
            // The Fill tree is added before the bottom panel so that the panel docks first and the
            // tree takes the space that is left.
            Controls.Add(_treeView);
            Controls.Add(bottomPanel);
            AcceptButton = _okButton;
            CancelButton = cancelButton;

            var endpoints = client.DiscoverLocalEndpoints().ToList();
            // An endpoint that was given but not discovered is still listed, at the top, so that
            // it can be expanded and its node selected.
            if (endpointDescriptor != null && !endpoints.Contains(endpointDescriptor))
                endpoints.Insert(0, endpointDescriptor);
            foreach (UAEndpointDescriptor endpoint in endpoints)
            {
                var endpointNode = new TreeNode(endpoint.UrlString) { Tag = endpoint };
                // A placeholder, so that the endpoint can be expanded; its nodes are browsed then.
                endpointNode.Nodes.Add(new TreeNode());
                _treeView.Nodes.Add(endpointNode);
            }
            _treeView.BeforeExpand += treeView_BeforeExpand;
            _treeView.AfterSelect += (sender, e) =>
            {
                NodeDescriptor = e.Node?.Tag as UANodeDescriptor;
                // Only a data node has a UANodeDescriptor tag, so endpoint, placeholder and error
                // nodes leave both properties null; a data node's parent is always its endpoint
                // node.
                EndpointDescriptor = NodeDescriptor == null ? null : (UAEndpointDescriptor)e.Node.Parent.Tag;
                _okButton.Enabled = NodeDescriptor != null;
            };
            _treeView.NodeMouseDoubleClick += (sender, e) =>
            {
                if (_okButton.Enabled)
                    _okButton.PerformClick();
            };
            // Expand below raises BeforeExpand at once, so the endpoint's nodes exist before the
            // match; setting SelectedNode raises AfterSelect, which fills the properties, while no
            // matching text leaves nothing selected and OK disabled.
            TreeNode endpointTreeNode = _treeView.Nodes.Cast<TreeNode>().FirstOrDefault(node => endpointDescriptor != null && endpointDescriptor.Equals(node.Tag));
            if (endpointTreeNode != null)
            {
                endpointTreeNode.Expand();
                _treeView.SelectedNode = endpointTreeNode.Nodes.Cast<TreeNode>().FirstOrDefault(node => node.Text == nodeDescriptor?.NodeIdExpandedText);
            }
        }

        /// <summary>
        /// The endpoint of the chosen node.
        /// </summary>
        [CanBeNull]
        public UAEndpointDescriptor EndpointDescriptor { get; private set; }

        /// <summary>
        /// The chosen node.
        /// </summary>
        [CanBeNull]
        public UANodeDescriptor NodeDescriptor { get; private set; }

        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Browses only while the endpoint holds a single untagged child, either the
            // placeholder or an earlier error. Browsed nodes carry tags, so an endpoint that was
            // browsed is not browsed again, while one that failed is retried when it is next
            // expanded.
            if (!(e.Node.Tag is UAEndpointDescriptor endpoint) || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                return;
            e.Node.Nodes.Clear();
            try
            {
                e.Node.Nodes.AddRange(_client.BrowseDataNodes(endpoint)
                    .Select(node => new TreeNode(node.NodeIdExpandedText) { Tag = node }).ToArray());
            }
            catch (UAException exception)
            {
                // The message becomes an untagged child, which cannot be chosen and keeps the
                // endpoint expandable.
                e.Node.Nodes.Add(new TreeNode(exception.Message));
            }
        }
    }
}
