using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Browsing
{
    /// <summary>
    /// How a browse form looks: its texts, icons, columns and tool menu items.
    /// </summary>
    public interface IBrowsePresentation
    {
        [NotNull]
        IEnumerable<BrowseStateIcon> GetDefaultIcons();

        [NotNull]
        BrowseColumnParameters GetDisplayNameColumnParameters(BrowseNodesFormViews view);

        [NotNull]
        string GetExceptionText([NotNull] Exception exception);

        [CanBeNull]
        BrowseIcon GetIcon(BrowseNodesFormIcon iconId);

        [NotNull]
        IEnumerable<Rectangle> GetIconLayout(BrowseNodesFormView view, BrowseImageSize imageSize);

        [NotNull]
        BrowseNodesPresentationOptions GetPresentationOptions();

        /// <summary>
        /// The columns shown besides the display name.
        /// </summary>
        [NotNull]
        IEnumerable<Guid> GetStaticColumns();

        [NotNull]
        string GetText(BrowseNodesTextId id);

        [NotNull]
        IEnumerable<ToolStripItem> GetToolMenuItems([NotNull] IBrowsePresentationHost browsePresentationHost, BrowseNodesFormViews view);
    }

    /// <summary>
    /// The form that shows a presentation's tool menu items.
    /// </summary>
    public interface IBrowsePresentationHost
    {
    }

    /// <summary>
    /// The header text and width of a column.
    /// </summary>
    public class BrowseColumnParameters
    {
        public BrowseColumnParameters([NotNull] string header, int width)
        {
            Header = header;
            Width = width;
        }

        [NotNull]
        public string Header { get; }

        public int Width { get; }
    }

    /// <summary>
    /// An icon of the form.
    /// </summary>
    public class BrowseIcon
    {
        public BrowseIcon([NotNull] Icon icon)
        {
            Icon = icon;
        }

        [NotNull]
        public Icon Icon { get; }
    }

    /// <summary>
    /// An icon that marks a state of a node, e.g. an error.
    /// </summary>
    public class BrowseStateIcon : BrowseIcon
    {
        public BrowseStateIcon([NotNull] Icon icon)
            : base(icon)
        {
        }
    }

    /// <summary>
    /// Options of how nodes are shown.
    /// </summary>
    public class BrowseNodesPresentationOptions
    {
    }

    /// <summary>
    /// The icons that the form itself uses.
    /// </summary>
    public enum BrowseNodesFormIcon
    {
        Error,
    }

    public enum BrowseImageSize
    {
        Small,
        Large,
    }

    /// <summary>
    /// A view of the form.
    /// </summary>
    public enum BrowseNodesFormView
    {
        TreeView,
        ListView,
    }

    /// <summary>
    /// Views of the form, combined.
    /// </summary>
    [Flags]
    public enum BrowseNodesFormViews
    {
        None = 0,
        TreeView = 1,
        ListView = 2,
    }

    /// <summary>
    /// The texts of the form; those named ...Format take arguments.
    /// </summary>
    public enum BrowseNodesTextId
    {
        FormTitle,
        /// <summary>{0}: the current node's text.</summary>
        CurrentNodeInformationLabelFormat,
        /// <summary>{0}: the text of the branch whose leaves are listed.</summary>
        NodesListViewLabelFormat,
        /// <summary>{0}: the root's text.</summary>
        NodesTreeLabelFormat,
        /// <summary>{0}: the number of branches, {1}: of leaves.</summary>
        TreeNodeNumberOfBranchesAndLeavesTextFormat,
        /// <summary>{0}: the number of branches.</summary>
        TreeNodeNumberOfBranchesTextFormat,
        TreeNodeNumberOfChildrenIsUnknownTextFormat,
        /// <summary>{0}: the number of leaves.</summary>
        TreeNodeNumberOfLeavesTextFormat,
        TurnNodeInformationPaneOnOffToolStripMenuItemText,
        TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText,
    }
}
