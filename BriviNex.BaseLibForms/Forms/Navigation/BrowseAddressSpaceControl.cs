using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.BaseLib.Forms.Navigation
{
    /// <summary>
    /// A tree of an address space. A node is browsed when it is first expanded; an error of
    /// browsing is shown as a node.
    /// </summary>
    public class BrowseAddressSpaceControl : UserControl
    {
        /// <summary>
        /// The tag of the placeholder that stands for the children not yet browsed.
        /// </summary>
        private static readonly object Unbrowsed = new object();

        [NotNull] private readonly TreeView _treeView;
        [NotNull] private IAddressSpaceService _addressSpaceService = EmptyAddressSpaceService.Instance;

        public BrowseAddressSpaceControl()
        {
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            _treeView.BeforeExpand += (sender, e) => AddChildren(e.Node);
            Controls.Add(_treeView);
        }

        /// <summary>
        /// The address space shown; the top nodes are browsed when it is set.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAddressSpaceService AddressSpaceService
        {
            get { return _addressSpaceService; }
            set
            {
                _addressSpaceService = value;
                _treeView.Nodes.Clear();
                AddNodes(_treeView.Nodes, null);
            }
        }

        /// <summary>
        /// The selected node. Setting it expands the tree down to the node, browsing as needed, and
        /// selects it; a node that is not found leaves the selection as it is.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public INavigableNode CurrentNode
        {
            get { return _treeView.SelectedNode?.Tag as INavigableNode; }
            set
            {
                if (value == null)
                {
                    _treeView.SelectedNode = null;
                    return;
                }
                TreeNode treeNode = null;
                foreach (INavigableNode node in GetNodePath(value))
                {
                    TreeNodeCollection treeNodes = _treeView.Nodes;
                    if (treeNode != null)
                    {
                        AddChildren(treeNode);
                        treeNodes = treeNode.Nodes;
                    }
                    treeNode = treeNodes.Cast<TreeNode>().FirstOrDefault(child => node.Equals(child.Tag));
                    if (treeNode == null)
                        return;
                }
                treeNode.EnsureVisible();
                _treeView.SelectedNode = treeNode;
            }
        }

        /// <returns>The node's ancestors from the top down, then the node.</returns>
        [NotNull]
        internal static List<INavigableNode> GetNodePath([NotNull] INavigableNode node)
        {
            var nodePath = new List<INavigableNode>();
            for (INavigableNode ancestor = node; ancestor != null; ancestor = ancestor.Parent)
                nodePath.Insert(0, ancestor);
            return nodePath;
        }

        /// <summary>
        /// Browses the children of a tree node, unless they are browsed already.
        /// </summary>
        private void AddChildren([NotNull] TreeNode treeNode)
        {
            if (treeNode.Nodes.Count != 1 || treeNode.Nodes[0].Tag != Unbrowsed)
                return;
            treeNode.Nodes.Clear();
            AddNodes(treeNode.Nodes, (INavigableNode)treeNode.Tag);
        }

        private void AddNodes([NotNull] TreeNodeCollection treeNodes, [CanBeNull] INavigableNode parent)
        {
            try
            {
                foreach (INavigableNode node in _addressSpaceService.BrowseChildren(parent))
                {
                    var treeNode = new TreeNode(node.DisplayName) { Tag = node };
                    if (!node.IsLeaf)
                        treeNode.Nodes.Add(new TreeNode { Tag = Unbrowsed });
                    treeNodes.Add(treeNode);
                }
            }
            catch (Exception exception)
            {
                treeNodes.Add(new TreeNode(exception.Message) { ForeColor = Color.Red });
            }
        }
    }
}
