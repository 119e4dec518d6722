/*
 * Builds a chooser from an IBrowseSupport. The constructor asks the support once for the
 * browseable tree, both presentations and the options, then creates and wires the controls. On
 * Load every branch is read recursively into the tree, and the support's start path is followed as
 * far as matching nodes exist. Choosing a branch refills the leaf list. Choosing a branch or a
 * leaf sets the current path, which updates the label, the RTF description and whether OK is
 * enabled. Bounds are recomputed by hand on each Layout event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Browsing;
using BriviNex.BaseLib.Composition;
using BriviNex.BaseLib.Forms.Browsing.Generalized.Internal;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Media;

namespace BriviNex.BaseLib.Forms.Browsing.Parts
{
    /// <summary>
    /// Lets the user choose a node of a tree: its branches in a tree on the left, the leaves of
    /// the branch chosen there in a list on the right, and the current node's description below.
    /// </summary>
    public class BrowseNodesForm : Form, IBrowsePresentationHost
    {
        /// <summary>
        /// Kept after construction for its start path, minimum level and extra selectability
        /// filter.
        /// </summary>
        [NotNull] private readonly IBrowseSupport _browseSupport;
        [NotNull] private readonly IBrowseable _browseable;
        [NotNull] private readonly IBrowsePresentation _presentation;
        [NotNull] private readonly INodePresentation _nodePresentation;
        [NotNull] private readonly BrowseNodesControlOptions _options;
        /// <summary>
        /// HideSelection false keeps the chosen branch highlighted while focus is elsewhere.
        /// </summary>
        [NotNull] private readonly TreeView _treeView = new TreeView { HideSelection = false };
        /// <summary>
        /// With single selection, the leaf path is always built from the first selected item.
        /// </summary>
        [NotNull] private readonly ListView _listView = new ListView { View = View.Details, MultiSelect = false, HideSelection = false, FullRowSelect = true };
        [NotNull] private readonly Label _informationLabel = new Label { AutoEllipsis = true };
        [NotNull] private readonly RichTextBox _informationBox = new RichTextBox { ReadOnly = true, BorderStyle = BorderStyle.FixedSingle };
        [NotNull] private readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        [NotNull] private readonly Button _cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// One image list shared by the tree and the list; every ImageOf call appends to it, so
        /// indexes grow with each node shown.
        /// </summary>
        [NotNull] private readonly ImageList _images = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        /// <summary>
        /// Stays empty until a node is chosen.
        /// </summary>
        [NotNull] private IEnumerable<object> _currentPath = new object[0];

        public BrowseNodesForm([NotNull] IBrowseSupport browseSupport)
        {
            _browseSupport = browseSupport;
            _browseable = browseSupport.CreateBrowseable();
            _presentation = browseSupport.CreateBrowsePresentation();
            _nodePresentation = browseSupport.CreateNodePresentation();
            _options = browseSupport.CreateControlOptions();

            Text = _presentation.GetText(BrowseNodesTextId.FormTitle);
            ClientSize = new Size(600, 420);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // The list has one column, the display name, shown in Details view.
            BrowseColumnParameters column = _presentation.GetDisplayNameColumnParameters(BrowseNodesFormViews.ListView);
            _listView.Columns.Add(column.Header, column.Width);
            if (_options.ShowImagesInNodesTree)
                _treeView.ImageList = _images;
            if (_options.ShowImagesInNodesList)
                _listView.SmallImageList = _images;
            _treeView.Visible = _options.ShowTreeWithBranches;
            _listView.Visible = _options.ShowListWithLeaves;
            _informationLabel.Visible = _options.ShowNodeInformationLabel;
            _informationBox.Visible = _options.ShowNodeInformationBox;
            // Positions are not set here; LayOut places every control.
            Controls.AddRange(new Control[] { _treeView, _listView, _informationLabel, _informationBox, _okButton, _cancelButton });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;

            // Choosing a branch refills the list with its leaves and makes the branch current.
            _treeView.AfterSelect += (sender, e) => OnBranchChosen(e.Node);
            _listView.SelectedIndexChanged += (sender, e) =>
            {
                // A leaf's path is the chosen branch's path plus the leaf. When the selection
                // clears, the current path is left unchanged.
                if (_listView.SelectedItems.Count > 0 && _treeView.SelectedNode != null)
                    SetCurrentPath(PathOf(_treeView.SelectedNode).Concat(new[] { _listView.SelectedItems[0].Tag }));
            };
            _listView.DoubleClick += (sender, e) =>
            {
                // Double-clicking accepts only a node that SetCurrentPath found choosable.
                if (_okButton.Enabled)
                    _okButton.PerformClick();
            };
            Layout += (sender, e) => LayOut();
            Load += (sender, e) => ShowTree();
        }

        /// <summary>
        /// The path from the root to the node chosen.
        /// </summary>
        [NotNull]
        public IEnumerable<object> CurrentPath => _currentPath;

        private void ShowTree()
        {
            // The root is the first element of the support's path; an empty path falls back to a
            // new RootBrowseNode.
            object root = _browseSupport.CurrentPath.FirstOrDefault() ?? new RootBrowseNode();
            TreeNode rootTreeNode = MakeTreeNode(root);
            _treeView.Nodes.Add(rootTreeNode);
            AddBranches(rootTreeNode);
            if (_options.ExpandAllBranchesAfterShowForm)
                _treeView.ExpandAll();
            else
                rootTreeNode.Expand();

            // Goes along the path that the support gives, as far as the tree has its nodes.
            object[] path = _browseSupport.CurrentPath.ToArray();
            TreeNode branch = rootTreeNode;
            // Starts at 1 because path[0] is the root. Example: for [root, A, B, x], A and B are
            // matched among branches, x is not, so the loop stops at level 3 with B as the branch.
            int level = 1;
            for (; level < path.Length; level++)
            {
                TreeNode next = branch.Nodes.Cast<TreeNode>().FirstOrDefault(node => _browseable.MatchNode(branch.Tag, node.Tag, path[level]));
                if (next == null)
                    break;
                branch = next;
            }
            // Setting SelectedNode raises AfterSelect, which fills the list with this branch's
            // leaves before the leaf lookup below.
            _treeView.SelectedNode = branch;
            // True only when the loop stopped early, so the remaining path element is looked for
            // among the leaves.
            if (level < path.Length)
            {
                ListViewItem leaf = _listView.Items.Cast<ListViewItem>().FirstOrDefault(item => _browseable.MatchNode(branch.Tag, item.Tag, path[level]));
                if (leaf != null)
                    leaf.Selected = true;
            }
        }

        private void AddBranches([NotNull] TreeNode parent)
        {
            // Errors reported by the browseable are discarded; a branch that fails to read simply
            // shows fewer children.
            _browseable.BrowseBranches(parent.Tag, null, out IEnumerable<object> branches, out IEnumerable<Exception> _);
            foreach (object branch in branches)
            {
                TreeNode treeNode = MakeTreeNode(branch);
                parent.Nodes.Add(treeNode);
                // Recurses into each branch, so the whole branch tree is read before the form
                // appears.
                AddBranches(treeNode);
            }
        }

        [NotNull]
        private TreeNode MakeTreeNode([NotNull] object node)
        {
            // The same index serves as the normal and the selected image.
            int image = ImageOf(node);
            return new TreeNode(TextOf(node), image, image) { Tag = node };
        }

        private void OnBranchChosen([NotNull] TreeNode treeNode)
        {
            _listView.Items.Clear();
            _browseable.BrowseLeaves(treeNode.Tag, null, out IEnumerable<object> leaves, out IEnumerable<Exception> _);
            foreach (object leaf in leaves)
                _listView.Items.Add(new ListViewItem(TextOf(leaf), ImageOf(leaf)) { Tag = leaf });
            SetCurrentPath(PathOf(treeNode));
        }

        private void SetCurrentPath([NotNull] IEnumerable<object> path)
        {
            object[] nodes = path.ToArray();
            _currentPath = nodes;
            // nodes is not empty here, because every caller passes a path ending in the chosen
            // node.
            object node = nodes.Last();
            // The root has no parent, so IsSelectable receives null for it.
            object parent = nodes.Length > 1 ? nodes[nodes.Length - 2] : null;
            _informationLabel.Text = string.Format(CultureInfo.CurrentCulture,
                _presentation.GetText(BrowseNodesTextId.CurrentNodeInformationLabelFormat), TextOf(node));
            // Content that is not IContent, or media that is not a string, leaves the box empty.
            string rtf = (_nodePresentation.GetContent(node) as IContent)?.GetMedia("application/rtf", PresentationScheme.Default) as string;
            if (rtf == null)
                _informationBox.Clear();
            else
                _informationBox.Rtf = rtf;
            // The node's level is the path length minus one. Example: with MinimumLevel 2, [root,
            // A] is level 1 and disabled, while [root, A, x] is level 2 and is then checked by the
            // browseable and the filter, in that order.
            _okButton.Enabled = _options.EnabledOkButtonWhenNoSelected
                || (nodes.Length - 1 >= _browseSupport.MinimumLevel && _browseable.IsSelectable(parent, node) && _browseSupport.SelectableFilter(node));
        }

        [NotNull]
        private static IEnumerable<object> PathOf([NotNull] TreeNode treeNode)
        {
            var path = new List<object>();
            for (TreeNode node = treeNode; node != null; node = node.Parent)
                path.Insert(0, node.Tag);
            return path;
        }

        [NotNull]
        private string TextOf([NotNull] object node)
        {
            // Falls back to ToString when the presentation gives no text.
            return _nodePresentation.GetText(node) ?? node.ToString();
        }

        private int ImageOf([NotNull] object node)
        {
            Icon icon = _nodePresentation.GetIcon(node);
            // -1 means no image for both TreeNode and ListViewItem.
            if (icon == null)
                return -1;
            _images.Images.Add(icon);
            return _images.Images.Count - 1;
        }

        /// <summary>
        /// Example for a 600×420 client: width 584, tree 204, information box 100, label 20,
        /// buttons at 389, nodes height 389 - 16 - 100 - 20 - 8 = 245, list from 220 with width
        /// 372, label at 261, box at 281 ending at 381.
        /// </summary>
        private void LayOut()
        {
            const int margin = 8;
            int width = ClientSize.Width - 2 * margin;
            int treeWidth = _treeView.Visible ? (_options.TreeBoxWidth < 0 ? width * -_options.TreeBoxWidth / 100 : _options.TreeBoxWidth) : 0;
            int informationHeight = _informationBox.Visible ? _options.NodeInformationBoxHeight : 0;
            int labelHeight = _informationLabel.Visible ? 20 : 0;
            int buttonsTop = ClientSize.Height - margin - 23;
            int nodesHeight = buttonsTop - 2 * margin - informationHeight - labelHeight - margin;
            _treeView.SetBounds(margin, margin, treeWidth, nodesHeight);
            int listLeft = margin + (treeWidth > 0 ? treeWidth + margin : 0);
            _listView.SetBounds(listLeft, margin, ClientSize.Width - margin - listLeft, nodesHeight);
            _informationLabel.SetBounds(margin, 2 * margin + nodesHeight, width, labelHeight);
            _informationBox.SetBounds(margin, 2 * margin + nodesHeight + labelHeight, width, informationHeight);
            _cancelButton.SetBounds(ClientSize.Width - margin - 75, buttonsTop, 75, 23);
            // OK sits at 600 - 16 - 150 = 434 and ends at 509, leaving an 8-pixel gap before
            // Cancel at 517.
            _okButton.SetBounds(ClientSize.Width - 2 * margin - 150, buttonsTop, 75, 23);
        }

        protected override void Dispose(bool disposing)
        {
            // The image list is not among Controls, so the form disposes it here.
            if (disposing)
                _images.Dispose();
            base.Dispose(disposing);
        }
    }
}
