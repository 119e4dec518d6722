/*
 * Adapts the toolbox item list and the current toolbox item to the generic browsing interface, so
 * the browser can show items grouped by category. CreateBrowseable builds a ToolboxBrowseable from
 * Inputs.ToolboxItems and caches it. CurrentPath turns InputsOutputs.CurrentToolboxItem into a
 * root, category and item node path. RetrieveToolboxItem maps a chosen node path back to a toolbox
 * item. RetrieveToolboxItem also remembers that path, so CurrentPath can later hand the same node
 * objects back instead of building new ones. The remaining members return fixed presentations,
 * options and flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;

using BriviNex.BaseLib.Browsing;
using BriviNex.BaseLib.Composition;
using BriviNex.BaseLib.Drawing.Extensions;
using BriviNex.BaseLib.Forms.Browsing;
using BriviNex.BaseLib.Forms.Browsing.Generalized.Internal;
using BriviNex.BaseLib.Forms.Browsing.Parts;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    internal class ToolboxBrowseSupport : IBrowseSupport
    {
        /// <summary>
        /// Both objects are stored by reference without null checks, so later changes the caller
        /// makes to ToolboxItems or CurrentToolboxItem are seen by CurrentPath and
        /// CreateBrowseable.
        /// </summary>
        private readonly ToolboxBrowseInputs _inputs;
        private readonly ToolboxBrowseInputsOutputs _inputsOutputs;
        private bool _disposed;

        /// <summary>
        /// Set only by RetrieveToolboxItem and read only by CurrentPath.
        /// </summary>
        [CanBeNull]
        private IEnumerable<object> _lastCurrentPath;
        /// <summary>
        /// Together with _lastToolboxItems, caches the browseable built for one exact item
        /// enumerable instance.
        /// </summary>
        [CanBeNull]
        private ToolboxBrowseable _lastToolboxBrowseable;
        [CanBeNull]
        private IEnumerable<System.Drawing.Design.ToolboxItem> _lastToolboxItems;

        public ToolboxBrowseSupport([NotNull] ToolboxBrowseInputs inputs, [NotNull] ToolboxBrowseInputsOutputs inputsOutputs)
        {
            _inputs = inputs;
            _inputsOutputs = inputsOutputs;
        }

        #region Destructor

        /// <summary>
        /// Runs only if Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~ToolboxBrowseSupport()
        {
            Dispose(false);
        }

        #endregion // Destructor

        #region Example-Specific Members

        [NotNull]
        public ToolboxBrowseInputs Inputs
        {
            [Pure]
            get { return _inputs; }
        }

        [NotNull]
        public ToolboxBrowseInputsOutputs InputsOutputs
        {
            [Pure]
            get { return _inputsOutputs; }
        }

        public void RetrieveToolboxItem([NotNull] IEnumerable<object> nodePath, [CanBeNull] out System.Drawing.Design.ToolboxItem toolboxItem)
        {
            // Copied to an array once, so the path is enumerated a single time and the stored copy
            // does not depend on the caller's enumerable.
            object[] path = nodePath.ToArray();
            // An item comes back only when the last node is a ToolboxItemNode; an empty path, or
            // one ending at the root or a category, yields null.
            ToolboxItemNode toolboxItemNode = path.LastOrDefault() as ToolboxItemNode;
            toolboxItem = toolboxItemNode?.ToolboxItem;
            // Remember the last current path
            _lastCurrentPath = path;
        }
        #endregion // Example-Specific Members

        #region IBrowseSupport Members

        public IEnumerable<object> CurrentPath
        {
            get
            {
                // With no current item, the path holds only the root node.
                if (InputsOutputs.CurrentToolboxItem is null)
                    return new object[] { new RootBrowseNode() };

                // Path in the tree structure is the same ...
                if (_lastCurrentPath?.Count() > 1 && _lastCurrentPath.ElementAt(0) is RootBrowseNode
                        // ... and the tool box item of the last current node object is the same:
                        && Equals((_lastCurrentPath.LastOrDefault() as ToolboxItemNode)?.ToolboxItem, InputsOutputs.CurrentToolboxItem))
                    return _lastCurrentPath;

                // Reached when there is no remembered path, it has one element or fewer, it does
                // not start at the root, or its last node holds a different item. The path is then
                // rebuilt as three fresh nodes: root, then the item's category, then the item. For
                // example, an item in category "Data" gives root, "Data", item.
                ToolboxItemNode toolboxItemNode = ToolboxBrowseable.MakeToolboxItemNode(InputsOutputs.CurrentToolboxItem);
                return new object[]
                {
                    new RootBrowseNode(),
                    ToolboxBrowseable.MakeToolboxCategoryNode(toolboxItemNode.Category),
                    toolboxItemNode,
                };
            }
        }

        public int MinimumLevel
        {
            get { return 1; }
        }

        public bool MultiSelect
        {
            get { return false; }
        }

        public IEnumerable<IEnumerable<object>> SelectedNodePaths
        {
            get { return Enumerable.Empty<IEnumerable<object>>(); }
        }

        public BrowseTerminalNodePlace TerminalNodePlace
        {
            // Select category
            get { return BrowseTerminalNodePlace.Nonterminal; }
        }

        public IBrowseable CreateBrowseable()
        {
            ToolboxBrowseable toolboxBrowseable = null;
            // Compared by reference, not by content. Assigning a new enumerable with the same
            // items rebuilds the browseable. A list changed in place keeps the old one. On the
            // first call the cache is null, and ToolboxItems never is, because its setter rejects
            // null, so a browseable is always created.
            if (ReferenceEquals(_lastToolboxItems, Inputs.ToolboxItems))
            {
                // Reuse
                toolboxBrowseable = _lastToolboxBrowseable;
            }
            if (!(toolboxBrowseable is null))
                return toolboxBrowseable;
            // Create
            toolboxBrowseable = new ToolboxBrowseable(Inputs.ToolboxItems);
            // Both cache fields are written together, so the stored browseable always belongs to
            // the stored enumerable.
            _lastToolboxItems = Inputs.ToolboxItems;
            _lastToolboxBrowseable = toolboxBrowseable;
            return toolboxBrowseable;
        }

        public IBrowsePresentation CreateBrowsePresentation()
        {
            return new ToolboxBrowsePresentation();
        }

        public BrowseNodesControlOptions CreateControlOptions()
        {
            return new BrowseNodesControlOptions
            {
                ShowToolBar = true,
                ToolBarLocation = BrowseNodesToolBarLocation.Top,
                ShowRefreshButton = false,
                ShowBackwardButton = true,
                ShowForwardButton = true,
                ShowUpButton = true,
                ShowAddNewBranches = false,
                ShowDeleteButton = false,
                ShowToolsButton = false,
                ShowFormInformationBox = false,
                TreeBoxWidth = -35,
                ShowTreeWithBranches = true,
                ShowImagesInNodesTree = true,
                ShowNumberOfChildrenInNodesTree = true,
                ShowTreeExpandAndShowThisLevelButtons = false,
                ExpandAllBranchesAfterShowForm = true,
                UpdateNodeInformationFromNodesTree = false,
                ShowListWithLeaves = true,
                ListAllowViewDetails = true,
                ShowImagesInNodesList = true,
                ListAllowViewList = true,
                ListAllowViewSmallIcon = true,
                ListAllowViewLargeIcon = true,
                ShowImagesInSelectedNodesList = false,
                ShowNodeInformationLabel = true,
                ShowNodeInformationBox = true,
                ShowStatusInformation = true,
                EnabledOkButtonWhenNoSelected = false,
                ShowErrorsBox = false,
                ToolBarVerticalHeight = 33,
                NodeInformationBoxHeight = 122,
            };
        }

        public INodePresentation CreateNodePresentation()
        {
            // The category icon and a resource string label the root node. The toolbox node
            // presentation is added second for the other nodes.
            System.Drawing.Icon defaultIcon = Resource1.categorized.ToTransparentIcon();
            var presentation = new CompositeNodePresentation();
            presentation.Add(new RootNodePresentation(defaultIcon, Resource1.ToolboxBrowseSupport_RootNodeName));
            presentation.Add(new ToolboxNodePresentation());
            return presentation;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the instance of the class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already run the disposal path.
            GC.SuppressFinalize(this);
        }
        #endregion // IDisposable Members    

        #endregion // IBrowseSupport Members

        /// <summary>
        /// Every node is reported as selectable, whatever its type.
        /// </summary>
        public bool SelectableFilter(object node)
        {
            return true;
        }

        #region Protected and Private Members

        /// <summary>
        /// Only records that disposal happened, and no resources are released. Repeated calls
        /// return early at the flag check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        [SuppressMessage("Microsoft.Performance", "CA1801:ReviewUnusedParameters")]
        // ReSharper disable once UnusedParameter.Local
        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion // Protected and Private Members
    }
}
