/*
 * Exposes a fixed set of toolbox items to the generic browsing machinery as a two-level tree. The
 * root holds one category branch per distinct item category, and each category holds the items of
 * that category as leaves. Items are wrapped into ToolboxItemNode objects lazily, on first access,
 * and that wrapped list is reused for every later query. No branch or leaf types are addable, and
 * only item nodes are selectable, so the browser can pick items but not categories.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Browsing;
// ReSharper disable once RedundantUsingDirective
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    internal class ToolboxBrowseable : IBrowseable
    {
        #region Construction

        /// <summary>
        /// The sequence is stored, not enumerated. It is first read when ToolboxItemNodes is used,
        /// so changes to the source after that point are not seen.
        /// </summary>
        public ToolboxBrowseable([NotNull] IEnumerable<ToolboxItem> toolboxItems)
        {
            _toolboxItems = toolboxItems;
        }

        #endregion

        #region Public methods

        [NotNull]
        public static ToolboxItemNode MakeToolboxItemNode([NotNull] ToolboxItem toolboxItem)
        {
            return new ToolboxItemNode(toolboxItem);
        }

        [NotNull]
        public static ToolboxCategoryNode MakeToolboxCategoryNode([NotNull] string categoryName)
        {
            return new ToolboxCategoryNode(categoryName);
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Builds the node list on first use under a lock, so concurrent first calls wrap the items
        /// only once. Every source item gets a node, in source order, and the same list is returned
        /// from then on.
        /// </summary>
        [NotNull]
        private IEnumerable<ToolboxItemNode> ToolboxItemNodes
        {
            get
            {
                lock (_toolboxItemNodesLock)
                {
                    // ReSharper disable ConstantNullCoalescingCondition
                    return _toolboxItemNodes ?? (_toolboxItemNodes =
                        _toolboxItems.Select(MakeToolboxItemNode).ToList());
                    // ReSharper restore ConstantNullCoalescingCondition
                }
            }
        }

        #endregion

        #region Private methods

        // ReSharper disable UnusedMember.Local
        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
        // ReSharper restore UnusedMember.Local

        #endregion

        #region Private fields

        [CanBeNull]
        private IEnumerable<ToolboxItemNode> _toolboxItemNodes;

        [NotNull]
        private readonly IEnumerable<ToolboxItem> _toolboxItems;

        [NotNull]
        private readonly object _toolboxItemNodesLock = new object();

        #endregion

        #region IBrowseable implementation

        /// <summary>
        /// Only the root has branches. Its categories are collected in first-seen order, with
        /// duplicates dropped by List.Contains; for example, items in categories A, B, A give
        /// branches A, B. Null entries in the node list are skipped. Every other parent, including
        /// a category node, gets an empty sequence.
        /// </summary>
        public void BrowseBranches(object parentNode, object nodeFilter,
            out IEnumerable<object> branches, out IEnumerable<Exception> exceptions)
        {
            branches = Enumerable.Empty<object>();
            exceptions = Enumerable.Empty<Exception>();

            if (parentNode is RootBrowseNode)
            {
                var rootCategoryNames = new List<string>();

                foreach (var item in ToolboxItemNodes)
                {
                    if (item != null && (!rootCategoryNames.Contains(item.Category)))
                    {
                        rootCategoryNames.Add(item.Category);
                    }
                }

                var rootCategoryNodes = new List<ToolboxCategoryNode>();
                foreach (var categoryName in rootCategoryNames)
                {
                    // New category nodes are made on every call. Leaves are later matched to a
                    // category by its CategoryName, not by node identity.
                    rootCategoryNodes.Add(new ToolboxCategoryNode(categoryName));
                }
                branches = rootCategoryNodes;
            }
        }

        public void BrowseLeaves(object parentNode, object nodeFilter,
            out IEnumerable<object> leaves, out IEnumerable<Exception> exceptions)
        {
            leaves = Enumerable.Empty<object>();
            exceptions = Enumerable.Empty<Exception>();

            // A category parent gets the items whose Category equals its CategoryName. That query
            // is deferred, so it is evaluated only when the caller enumerates it. The root also
            // gets every item as a leaf, copied into a list. Any other parent gets no leaves.
            var parentCategoryNode = parentNode as ToolboxCategoryNode;
            if (parentCategoryNode != null)
            {
                leaves = ToolboxItemNodes.Where(item => Equals(item?.Category, parentCategoryNode.CategoryName));
            }
            else
            // ReSharper disable once InvertIf
            {
                if (parentNode is RootBrowseNode)
                {
                    leaves = ToolboxItemNodes.ToList();
                }
            }
        }

        public void CreateNode(object parentNode, Type type, string name, out object node, out Exception exception)
        {
            exception = new NotImplementedException();
            node = null;
        }

        public IEnumerable<Type> GetAddableBranchTypes(object parentNode, bool onlyUserAddable)
        {
            return Enumerable.Empty<Type>();
        }

        public IEnumerable<Type> GetAddableLeafTypes(object parentNode, bool onlyUserAddable)
        {
            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// The flags follow from the node type alone, without counting anything. The root always
        /// reports both branches and leaves, and a category always reports leaves, even if
        /// enumerating it would yield none.
        /// </summary>
        public void HasChildren(object parentNode, out bool parentHasBranches, out bool parentHasLeaves,
            out IEnumerable<Exception> exceptions)
        {
            var isRootNode = (parentNode is RootBrowseNode);
            parentHasBranches = isRootNode;
            parentHasLeaves = isRootNode || (parentNode is ToolboxCategoryNode);
            exceptions = Enumerable.Empty<Exception>();
        }

        /// <summary>
        /// There is nothing to reload here; the node list built by ToolboxItemNodes stays as it was
        /// first built.
        /// </summary>
        public void InvalidateCache(object parentNode)
        {
        }

        /// <summary>
        /// The branch, leaf and ownership tests look only at the node's type and ignore the parent.
        /// </summary>
        public bool IsBranch(object parentNode, object node)
        {
            return (node is ToolboxCategoryNode)
                || (node is RootBrowseNode);
        }

        public bool IsLeaf(object parentNode, object node)
        {
            return (node is ToolboxItemNode);
        }

        public bool IsMyNode(object parentNode, object node)
        {
            return this.IsLeaf(parentNode, node) || this.IsBranch(parentNode, node);
        }

        /// <summary>
        /// Only item nodes are selectable, so neither categories nor the root can be chosen.
        /// </summary>
        public bool IsSelectable(object parentNode, object node)
        {
            return (node is ToolboxItemNode);
        }

        /// <summary>
        /// Matching relies on the Equals of the node objects, whatever equality those types define.
        /// </summary>
        public bool MatchNode(object parentNode, object nodeA, object nodeB)
        {
            return Equals(nodeA, nodeB);
        }

        public void NodeAdded(object parentNode, object node)
        {
        }

        #endregion
    }
}
