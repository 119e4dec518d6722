/*
 * Holds the settings a browse form reads while it is built, loaded and laid out: which parts are
 * visible, whether images are attached, how far the tree is expanded on load, when OK is enabled,
 * and the pixel sizes of the tree and the information box. Properties with an initializer start at
 * that value, the others at their type's default.
 */
namespace BriviNex.BaseLib.Forms.Browsing.Parts
{
    /// <summary>
    /// Which parts a browse form shows, and their sizes. A negative TreeBoxWidth is a percentage
    /// of the form's width.
    /// </summary>
    public class BrowseNodesControlOptions
    {
        public bool ShowToolBar { get; set; }
        public BrowseNodesToolBarLocation ToolBarLocation { get; set; }
        public bool ShowRefreshButton { get; set; }
        public bool ShowBackwardButton { get; set; }
        public bool ShowForwardButton { get; set; }
        public bool ShowUpButton { get; set; }
        public bool ShowAddNewBranches { get; set; }
        public bool ShowDeleteButton { get; set; }
        public bool ShowToolsButton { get; set; }
        public bool ShowFormInformationBox { get; set; }
        /// <summary>
        /// Worked example on the form's 600-pixel client width: the usable width is 600 - 2 * 8 =
        /// 584, and -35 gives 584 * 35 / 100 = 204 pixels, with integer division dropping the
        /// fraction.
        /// </summary>
        public int TreeBoxWidth { get; set; } = -35;
        /// <summary>
        /// A hidden tree gets zero width, and the list then starts at the left margin.
        /// </summary>
        public bool ShowTreeWithBranches { get; set; } = true;
        public bool ShowImagesInNodesTree { get; set; } = true;
        public bool ShowNumberOfChildrenInNodesTree { get; set; }
        public bool ShowTreeExpandAndShowThisLevelButtons { get; set; }
        /// <summary>
        /// When false, only the root is expanded after the tree is built.
        /// </summary>
        public bool ExpandAllBranchesAfterShowForm { get; set; }
        public bool UpdateNodeInformationFromNodesTree { get; set; }
        public bool ShowListWithLeaves { get; set; } = true;
        public bool ListAllowViewDetails { get; set; }
        public bool ShowImagesInNodesList { get; set; } = true;
        public bool ListAllowViewList { get; set; }
        public bool ListAllowViewSmallIcon { get; set; }
        public bool ListAllowViewLargeIcon { get; set; }
        public bool ShowImagesInSelectedNodesList { get; set; }
        public bool ShowNodeInformationLabel { get; set; } = true;
        public bool ShowNodeInformationBox { get; set; } = true;
        public bool ShowStatusInformation { get; set; }
        /// <summary>
        /// When true, OK is enabled for any current node, and the minimum level and selectability
        /// checks are skipped.
        /// </summary>
        public bool EnabledOkButtonWhenNoSelected { get; set; }
        public bool ShowErrorsBox { get; set; }
        public int ToolBarVerticalHeight { get; set; }
        /// <summary>
        /// Height in pixels, used only while the information box is visible; a hidden box takes no
        /// height.
        /// </summary>
        public int NodeInformationBoxHeight { get; set; } = 100;
    }

    public enum BrowseNodesToolBarLocation
    {
        Top,
        Bottom,
    }
}
