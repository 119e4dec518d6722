using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Core.Routing;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.Miscellaneous;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.BaseLib.Forms.Navigation
{
    /// <summary>
    /// A graph of an address space: the nodes browsed so far, as boxes with lines from each node to
    /// its children, laid out in layers. A click selects a box; a double-click shows or hides its
    /// children, browsing them the first time; an error of browsing is shown as a box.
    /// </summary>
    public class MaglAddressSpaceControl : UserControl
    {
        /// <summary>
        /// The space around the graph and inside a box around its text, in pixels.
        /// </summary>
        private const int Spacing = 8;

        [NotNull] private IAddressSpaceService _addressSpaceService = EmptyAddressSpaceService.Instance;
        [NotNull] private List<Box> _topBoxes = new List<Box>();
        [CanBeNull] private Box _selectedBox;

        public MaglAddressSpaceControl()
        {
            AutoScroll = true;
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
            ResizeRedraw = true;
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
                _topBoxes = Browse(null);
                _selectedBox = null;
                LayOut();
            }
        }

        /// <summary>
        /// The selected node. Setting it shows the children of each of its ancestors, browsing as
        /// needed, then selects the node and scrolls it into the middle; a node that is not found
        /// leaves the selection as it is.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public INavigableNode CurrentNode
        {
            get { return _selectedBox?.Node; }
            set
            {
                if (value == null)
                {
                    _selectedBox = null;
                    Invalidate();
                    return;
                }
                var boxPath = new List<Box>();
                foreach (INavigableNode node in BrowseAddressSpaceControl.GetNodePath(value))
                {
                    List<Box> boxes = _topBoxes;
                    if (boxPath.Count != 0)
                    {
                        Box parentBox = boxPath.Last();
                        boxes = parentBox.Children ?? (parentBox.Children = Browse(parentBox.Node));
                    }
                    Box box = boxes.FirstOrDefault(child => node.Equals(child.Node));
                    if (box == null)
                        return;
                    boxPath.Add(box);
                }
                foreach (Box ancestorBox in boxPath.Take(boxPath.Count - 1))
                    ancestorBox.IsExpanded = true;
                _selectedBox = boxPath.Last();
                LayOut();
                ScrollToMiddle(_selectedBox);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            Box box = BoxAt(e.Location);
            if (box?.Node != null)
            {
                _selectedBox = box;
                Invalidate();
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            Box box = BoxAt(e.Location);
            if (box?.Node != null && !box.Node.IsLeaf)
            {
                if (box.Children == null)
                    box.Children = Browse(box.Node);
                box.IsExpanded = !box.IsExpanded;
                LayOut();
                ScrollToMiddle(box);
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            List<Box> boxes = ShownBoxes(_topBoxes).ToList();
            foreach (Box box in boxes.Where(box => box.IsExpanded))
            {
                var from = new Point(box.Bounds.X + box.Bounds.Width / 2, box.Bounds.Bottom);
                foreach (Box child in box.Children)
                    graphics.DrawLine(SystemPens.ControlDark, from, new Point(child.Bounds.X + child.Bounds.Width / 2, child.Bounds.Y));
            }
            foreach (Box box in boxes)
            {
                bool isSelected = box == _selectedBox;
                graphics.FillRectangle(isSelected ? SystemBrushes.Highlight : SystemBrushes.Window, box.Bounds);
                graphics.DrawRectangle(SystemPens.WindowText, box.Bounds);
                Color textColor = box.Node == null ? Color.Red : isSelected ? SystemColors.HighlightText : SystemColors.WindowText;
                TextRenderer.DrawText(graphics, box.Text, Font, box.Bounds, textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// The boxes of a node's children; a single error box where the node can't be browsed.
        /// </summary>
        [NotNull]
        private List<Box> Browse([CanBeNull] INavigableNode parent)
        {
            try
            {
                return _addressSpaceService.BrowseChildren(parent).Select(node => new Box(node, node.DisplayName)).ToList();
            }
            catch (Exception exception)
            {
                return new List<Box> { new Box(null, exception.Message) };
            }
        }

        /// <summary>
        /// The boxes shown: the given ones, and the children of each expanded one, parents first.
        /// </summary>
        [NotNull]
        private static IEnumerable<Box> ShownBoxes([NotNull] IEnumerable<Box> boxes)
        {
            return boxes.SelectMany(box => new[] { box }.Concat(box.IsExpanded ? ShownBoxes(box.Children) : Enumerable.Empty<Box>()));
        }

        [CanBeNull]
        private Box BoxAt(Point location)
        {
            location.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);
            return ShownBoxes(_topBoxes).FirstOrDefault(box => box.Bounds.Contains(location));
        }

        private void ScrollToMiddle([NotNull] Box box)
        {
            Rectangle bounds = box.Bounds;
            AutoScrollPosition = new Point(bounds.X + (bounds.Width - ClientSize.Width) / 2, bounds.Y + (bounds.Height - ClientSize.Height) / 2);
        }

        /// <summary>
        /// Lays out the boxes shown in layers, each parent above its children, and sets the
        /// scrollable size to that of the graph.
        /// </summary>
        private void LayOut()
        {
            var graph = new GeometryGraph();
            var nodes = new Dictionary<Box, Node>();
            foreach (Box box in ShownBoxes(_topBoxes))
            {
                Size size = TextRenderer.MeasureText(box.Text, Font) + new Size(2 * Spacing, Spacing);
                nodes.Add(box, new Node(CurveFactory.CreateRectangle(size.Width, size.Height, new Microsoft.Msagl.Core.Geometry.Point()), box));
                graph.Nodes.Add(nodes[box]);
            }
            if (nodes.Count == 0)
            {
                AutoScrollMinSize = Size.Empty;
                Invalidate();
                return;
            }
            // A root that is not shown holds the top boxes in the first layer.
            var root = new Node(CurveFactory.CreateRectangle(1, 1, new Microsoft.Msagl.Core.Geometry.Point()));
            graph.Nodes.Add(root);
            foreach (Box box in _topBoxes)
                graph.Edges.Add(new Edge(root, nodes[box]));
            foreach (Box box in nodes.Keys.Where(box => box.IsExpanded))
                foreach (Box child in box.Children)
                    graph.Edges.Add(new Edge(nodes[box], nodes[child]));
            var settings = new SugiyamaLayoutSettings();
            settings.EdgeRoutingSettings.EdgeRoutingMode = EdgeRoutingMode.None;
            LayoutHelpers.CalculateLayout(graph, settings, null);

            // The layout's y axis goes up; the control's goes down. The layout orders the boxes of a
            // layer from right to left: they are mirrored, so that they read in the browsed order.
            double right = nodes.Values.Max(node => node.BoundingBox.Right);
            double top = nodes.Values.Max(node => node.BoundingBox.Top);
            foreach (Node node in nodes.Values)
            {
                ((Box)node.UserData).Bounds = new Rectangle((int)(right - node.BoundingBox.Right) + Spacing, (int)(top - node.BoundingBox.Top) + Spacing,
                    (int)node.BoundingBox.Width, (int)node.BoundingBox.Height);
            }
            AutoScrollMinSize = new Size(nodes.Keys.Max(box => box.Bounds.Right) + Spacing, nodes.Keys.Max(box => box.Bounds.Bottom) + Spacing);
            Invalidate();
        }

        /// <summary>
        /// A box of the graph: a node, or an error of browsing.
        /// </summary>
        private sealed class Box
        {
            public Box([CanBeNull] INavigableNode node, [NotNull] string text)
            {
                Node = node;
                Text = text;
            }

            /// <summary>
            /// The node; null for an error.
            /// </summary>
            [CanBeNull]
            public INavigableNode Node { get; }

            [NotNull]
            public string Text { get; }

            /// <summary>
            /// The boxes of the node's children; null until they are browsed.
            /// </summary>
            [CanBeNull]
            public List<Box> Children { get; set; }

            /// <summary>
            /// Whether the children are shown.
            /// </summary>
            public bool IsExpanded { get; set; }

            public Rectangle Bounds { get; set; }
        }
    }
}
