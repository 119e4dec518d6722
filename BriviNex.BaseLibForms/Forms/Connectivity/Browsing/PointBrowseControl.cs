using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Forms.Connectivity.Browsing
{
    /// <summary>
    /// A tree of the nodes that a browse service gives. A node that is not a point can be expanded,
    /// and is browsed then; an error of browsing is shown as a node.
    /// </summary>
    public class PointBrowseControl : TreeView
    {
        [CanBeNull] private IBrowsePointService _browsePointService;

        public PointBrowseControl()
        {
            HideSelection = false;
        }

        [CanBeNull]
        [DefaultValue(null)]
        [Browsable(false)]
        public IBrowsePointService BrowsePointService
        {
            get { return _browsePointService; }
            set
            {
                _browsePointService = value;
                Nodes.Clear();
                AddNodes(Nodes, new object[0]);
            }
        }

        /// <summary>
        /// The point of the selected node, or null where it is not a point.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public object SelectedPoint => SelectedNode?.Tag == null ? null : _browsePointService?.GetPoint(GetNodePath(SelectedNode));

        /// <summary>
        /// The points of the checked nodes (where <see cref="TreeView.CheckBoxes"/> is set), among
        /// the nodes browsed so far.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        public IEnumerable<object> CheckedPoints => AllNodes(Nodes)
            .Where(node => node.Checked && node.Tag != null)
            .Select(node => _browsePointService?.GetPoint(GetNodePath(node)))
            .Where(point => point != null);

        /// <returns>The nodes from the top down to the tree node.</returns>
        [NotNull]
        public static IList<object> GetNodePath([NotNull] TreeNode treeNode)
        {
            var nodePath = new List<object>();
            for (TreeNode node = treeNode; node != null; node = node.Parent)
                nodePath.Insert(0, node.Tag);
            return nodePath;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // A placeholder, without a tag or text, stands for nodes not yet browsed.
            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null && e.Node.Nodes[0].Text.Length == 0)
            {
                e.Node.Nodes.Clear();
                AddNodes(e.Node.Nodes, GetNodePath(e.Node));
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right click selects the node, whose menu is then shown (Mono opens the menu before the
            // click ends).
            if (e.Button == MouseButtons.Right && GetNodeAt(e.Location) != null)
                SelectedNode = GetNodeAt(e.Location);
            base.OnMouseDown(e);
        }

        [NotNull]
        private static IEnumerable<TreeNode> AllNodes([NotNull] TreeNodeCollection treeNodes)
        {
            return treeNodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(AllNodes(node.Nodes)));
        }

        private void AddNodes([NotNull] TreeNodeCollection treeNodes, [NotNull] IList<object> nodePath)
        {
            if (_browsePointService == null)
                return;
            try
            {
                foreach (object node in _browsePointService.BrowseNodes(nodePath))
                {
                    var treeNode = new TreeNode(node.ToString()) { Tag = node };
                    if (_browsePointService.GetPoint(nodePath.Concat(new[] { node }).ToList()) == null)
                        treeNode.Nodes.Add(new TreeNode());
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
