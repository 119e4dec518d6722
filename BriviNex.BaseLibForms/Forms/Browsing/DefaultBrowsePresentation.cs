/*
 * Gives fixed fallback answers for a browse form's presentation: no default icons, static columns
 * or extra tool menu items, a Name column of width 200, the exception's message as its text, a
 * stock error icon, one square icon slot and English labels and format strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriviNex.BaseLib.Forms.Browsing
{
    /// <summary>
    /// The presentation of a browse form that other presentations fall back to.
    /// </summary>
    public class DefaultBrowsePresentation : IBrowsePresentation
    {
        /// <summary>
        /// One shared instance; the class keeps no per-instance state, so every call gives the same
        /// answers.
        /// </summary>
        public static readonly DefaultBrowsePresentation Instance = new DefaultBrowsePresentation();

        public IEnumerable<BrowseStateIcon> GetDefaultIcons()
        {
            return Enumerable.Empty<BrowseStateIcon>();
        }

        public BrowseColumnParameters GetDisplayNameColumnParameters(BrowseNodesFormViews view)
        {
            // The display-name column is headed "Name" with width 200 in every view; the view
            // argument is not read.
            return new BrowseColumnParameters("Name", 200);
        }

        public string GetExceptionText(Exception exception)
        {
            return exception.Message;
        }

        public BrowseIcon GetIcon(BrowseNodesFormIcon iconId)
        {
            // Only the error icon has a fallback; any other id gives null.
            return iconId == BrowseNodesFormIcon.Error ? new BrowseIcon(SystemIcons.Error) : null;
        }

        public IEnumerable<Rectangle> GetIconLayout(BrowseNodesFormView view, BrowseImageSize imageSize)
        {
            // Small images get a 16-pixel square at the origin, and any other size gets a 32-pixel
            // one.
            int size = imageSize == BrowseImageSize.Small ? 16 : 32;
            return new[] { new Rectangle(0, 0, size, size) };
        }

        public BrowseNodesPresentationOptions GetPresentationOptions()
        {
            return new BrowseNodesPresentationOptions();
        }

        public IEnumerable<Guid> GetStaticColumns()
        {
            return Enumerable.Empty<Guid>();
        }

        public string GetText(BrowseNodesTextId id)
        {
            switch (id)
            {
                case BrowseNodesTextId.FormTitle:
                    return "Browse";
                case BrowseNodesTextId.CurrentNodeInformationLabelFormat:
                    return "{0}";
                case BrowseNodesTextId.NodesListViewLabelFormat:
                    return "Items in {0}:";
                case BrowseNodesTextId.NodesTreeLabelFormat:
                    return "{0}:";
                // Format strings take their arguments by position; for example, this one with 3
                // and 5 gives "(3 + 5)".
                case BrowseNodesTextId.TreeNodeNumberOfBranchesAndLeavesTextFormat:
                    return "({0} + {1})";
                case BrowseNodesTextId.TreeNodeNumberOfBranchesTextFormat:
                    return "({0})";
                case BrowseNodesTextId.TreeNodeNumberOfChildrenIsUnknownTextFormat:
                    return "(?)";
                case BrowseNodesTextId.TreeNodeNumberOfLeavesTextFormat:
                    return "[{0}]";
                case BrowseNodesTextId.TurnNodeInformationPaneOnOffToolStripMenuItemText:
                    return "Information";
                case BrowseNodesTextId.TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText:
                    return "Shows or hides the information on the current node";
                // An id that is not listed gives an empty string, not null.
                default:
                    return "";
            }
        }

        /// <summary>
        /// No extra tool menu items, whatever the host or view.
        /// </summary>
        public IEnumerable<ToolStripItem> GetToolMenuItems(IBrowsePresentationHost browsePresentationHost, BrowseNodesFormViews view)
        {
            return Enumerable.Empty<ToolStripItem>();
        }
    }
}
