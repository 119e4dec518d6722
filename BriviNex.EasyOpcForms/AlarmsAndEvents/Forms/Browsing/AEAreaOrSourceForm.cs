using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.Forms.Browsing;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing
{
    /// <summary>
    /// The window of <see cref="AEAreaOrSourceDialog"/>: the areas of a server in a tree, each with
    /// its areas and sources under it; the server's error, where it has one, shows below the tree.
    /// </summary>
    internal class AEAreaOrSourceForm : Form
    {
        [NotNull] private readonly EasyAEClient _client;
        [NotNull] private readonly ServerDescriptor _serverDescriptor;
        [NotNull] private readonly TreeView _treeView;
        [NotNull] private readonly Label _errorLabel;
        [NotNull] private readonly Button _okButton;

        /// <param name="client">The client that browses.</param>
        /// <param name="serverDescriptor">The server browsed.</param>
        /// <param name="nodeDescriptor">The area or source selected at first, or null.</param>
        public AEAreaOrSourceForm([NotNull] EasyAEClient client, [NotNull] ServerDescriptor serverDescriptor, [CanBeNull] AENodeDescriptor nodeDescriptor)
        {
            _client = client;
            _serverDescriptor = serverDescriptor;
            Text = "Choose OPC A&E Area or Source";
            ClientSize = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            Controls.Add(_treeView);
            _okButton = ChooseFormButtons.Add(this, out _errorLabel);

            AddNodes(_treeView.Nodes, "");
            _treeView.BeforeExpand += (sender, e) =>
            {
                // An area's children are browsed when it is first expanded, in place of its placeholder.
                if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                    return;
                e.Node.Nodes.Clear();
                AddNodes(e.Node.Nodes, ((AENodeElement)e.Node.Tag).QualifiedName);
            };
            _treeView.AfterSelect += (sender, e) =>
            {
                NodeDescriptor = e.Node?.Tag is AENodeElement element ? new AENodeDescriptor(element.QualifiedName) : null;
                _okButton.Enabled = NodeDescriptor != null;
            };
            _treeView.NodeMouseDoubleClick += (sender, e) =>
            {
                if (_okButton.Enabled)
                    _okButton.PerformClick();
            };

            // Expands the areas above the node given, the nearest that its name starts with at each level, and selects it.
            string qualifiedName = nodeDescriptor?.QualifiedName;
            for (TreeNodeCollection nodes = _treeView.Nodes; qualifiedName != null;)
            {
                TreeNode node = nodes.Cast<TreeNode>().Where(n => qualifiedName.StartsWith(((AENodeElement)n.Tag).QualifiedName, System.StringComparison.Ordinal))
                    .OrderByDescending(n => ((AENodeElement)n.Tag).QualifiedName.Length).FirstOrDefault();
                if (node == null || ((AENodeElement)node.Tag).QualifiedName == qualifiedName)
                {
                    _treeView.SelectedNode = node;
                    break;
                }
                node.Expand();
                nodes = node.Nodes;
            }
        }

        /// <summary>
        /// The chosen area or source.
        /// </summary>
        [CanBeNull]
        public AENodeDescriptor NodeDescriptor { get; private set; }

        /// <summary>
        /// Adds the areas and sources under an area, an area with a placeholder to expand; or shows
        /// why they can't be browsed.
        /// </summary>
        private void AddNodes([NotNull] TreeNodeCollection nodes, [NotNull] string areaQualifiedName)
        {
            try
            {
                foreach (AENodeElement element in _client.BrowseNodes(_serverDescriptor, areaQualifiedName))
                {
                    TreeNode node = nodes.Add(element.Name);
                    node.Tag = element;
                    if (element.IsArea)
                        node.Nodes.Add(new TreeNode());
                }
            }
            catch (COMException exception)
            {
                _errorLabel.Text = exception.Message;
            }
        }
    }
}
