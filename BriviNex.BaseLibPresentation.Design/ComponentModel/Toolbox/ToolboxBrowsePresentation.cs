/*
 * Supplies the texts, icons and layout choices the browse form uses when it lists toolbox items,
 * by implementing IBrowsePresentation. Most members forward to DefaultBrowsePresentation.Instance.
 * The toolbox-specific parts are the form title, the display-name column of the list view, and a
 * set of label and menu texts taken from resource strings. It also supplies empty sets of static
 * columns and tool menu items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.Browsing;
using BriviNex.BaseLib.Forms.Browsing.Parts;
using BriviNex.BaseLib.Testing;
using System.Linq;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    internal class ToolboxBrowsePresentation : IBrowsePresentation
    {
        #region Construction

        /// <summary>
        /// Title is read from the resources once, here, and cannot change afterwards because the
        /// property has only a getter.
        /// </summary>
        public ToolboxBrowsePresentation()
        {
            Title = Resource1.ToolboxBrowsePresentation_Title;
        }

        #endregion

        #region Public properties

        [NotNull]
        [LocalizationRequired(true)]
        [InvalidValue(null, typeof(ArgumentNullException))]
        public string Title { get; }

        #endregion

        #region IBrowsePresentation implementation

        /// <summary>
        /// Icons, exception text, icon layout and presentation options are all taken unchanged from
        /// the default presentation.
        /// </summary>
        public IEnumerable<BrowseStateIcon> GetDefaultIcons()
        {
            return DefaultBrowsePresentation.Instance.GetDefaultIcons();
        }

        public BrowseColumnParameters GetDisplayNameColumnParameters(BrowseNodesFormViews view)
        {
            // Only the list view gets its own display-name column parameters, built from a
            // resource header text and the value 170. The tree view, and any other view value,
            // fall through to the default presentation's parameters below.
            switch (view)
            {
                case BrowseNodesFormViews.TreeView:
                    // Keep the defaults
                    break;
                case BrowseNodesFormViews.ListView:
                    return new BrowseColumnParameters
                    (
                        Resource1.ToolboxBrowsePresentation_DisplayNameHeaderText,
                        170
                    );
            }
            return DefaultBrowsePresentation.Instance.GetDisplayNameColumnParameters(view);
        }

        public string GetExceptionText(Exception exception)
        {
            return DefaultBrowsePresentation.Instance.GetExceptionText(exception);
        }

        public BrowseIcon GetIcon(BrowseNodesFormIcon iconId)
        {
            return DefaultBrowsePresentation.Instance.GetIcon(iconId);
        }

        public IEnumerable<Rectangle> GetIconLayout(BrowseNodesFormView view, BrowseImageSize imageSize)
        {
            return DefaultBrowsePresentation.Instance.GetIconLayout(view, imageSize);
        }

        public BrowseNodesPresentationOptions GetPresentationOptions()
        {
            return DefaultBrowsePresentation.Instance.GetPresentationOptions();
        }

        /// <summary>
        /// Returns an empty sequence, so this presentation asks for no static columns of its own.
        /// </summary>
        public IEnumerable<Guid> GetStaticColumns()
        {
            return Enumerable.Empty<Guid>();
        }

        /// <summary>
        /// The form title comes from Title, and the nine format and menu texts listed below come
        /// from toolbox-specific resource strings. Any other id is answered by the default
        /// presentation, so adding a case here overrides only that one text.
        /// </summary>
        public string GetText(BrowseNodesTextId id)
        {
            switch (id)
            {
                case BrowseNodesTextId.FormTitle:
                    return Title;
                case BrowseNodesTextId.CurrentNodeInformationLabelFormat:
                    return Resource1.ToolboxBrowsePresentation_CurrentNodeInformationLabelFormat;
                case BrowseNodesTextId.NodesListViewLabelFormat:
                    return Resource1.ToolboxBrowsePresentation_NodesListViewLabelFormat;
                case BrowseNodesTextId.NodesTreeLabelFormat:
                    return Resource1.ToolboxBrowsePresentation_NodesTreeLabelFormat;
                case BrowseNodesTextId.TreeNodeNumberOfBranchesAndLeavesTextFormat:
                    return Resource1.ToolboxBrowsePresentation_TreeNodeNumberOfBranchesAndLeavesTextFormat;
                case BrowseNodesTextId.TreeNodeNumberOfBranchesTextFormat:
                    return Resource1.ToolboxBrowsePresentation_TreeNodeNumberOfBranchesTextFormat;
                case BrowseNodesTextId.TreeNodeNumberOfChildrenIsUnknownTextFormat:
                    return Resource1.ToolboxBrowsePresentation_TreeNodeNumberOfChildrenIsUnknownTextFormat;
                case BrowseNodesTextId.TreeNodeNumberOfLeavesTextFormat:
                    return Resource1.ToolboxBrowsePresentation_TreeNodeNumberOfLeavesTextFormat;
                case BrowseNodesTextId.TurnNodeInformationPaneOnOffToolStripMenuItemText:
                    return Resource1.ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemText;
                case BrowseNodesTextId.TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText:
                    return Resource1.ToolboxBrowsePresentation_TurnNodeInformationPaneOnOffToolStripMenuItemToolTipText;
                default:
                    return DefaultBrowsePresentation.Instance.GetText(id);
            }
        }

        /// <summary>
        /// No extra tool menu items are offered, whatever the host or view.
        /// </summary>
        public IEnumerable<ToolStripItem> GetToolMenuItems(IBrowsePresentationHost browsePresentationHost, BrowseNodesFormViews view)
        {
            return Enumerable.Empty<ToolStripItem>();
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
