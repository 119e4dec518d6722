using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Browsing
{
    /// <summary>
    /// A tree of nodes that a browser walks: branches hold branches and leaves. Nodes are plain
    /// objects; the root is a <see cref="RootBrowseNode"/>.
    /// </summary>
    public interface IBrowseable
    {
        void BrowseBranches([NotNull] object parentNode, [CanBeNull] object nodeFilter,
            [NotNull] out IEnumerable<object> branches, [NotNull] out IEnumerable<Exception> exceptions);

        void BrowseLeaves([NotNull] object parentNode, [CanBeNull] object nodeFilter,
            [NotNull] out IEnumerable<object> leaves, [NotNull] out IEnumerable<Exception> exceptions);

        /// <summary>
        /// Creates a node of the type under the parent, e.g. a new folder.
        /// </summary>
        void CreateNode([NotNull] object parentNode, [NotNull] Type type, [NotNull] string name,
            [CanBeNull] out object node, [CanBeNull] out Exception exception);

        [NotNull]
        IEnumerable<Type> GetAddableBranchTypes([NotNull] object parentNode, bool onlyUserAddable);

        [NotNull]
        IEnumerable<Type> GetAddableLeafTypes([NotNull] object parentNode, bool onlyUserAddable);

        void HasChildren([NotNull] object parentNode, out bool parentHasBranches, out bool parentHasLeaves,
            [NotNull] out IEnumerable<Exception> exceptions);

        /// <summary>
        /// Forgets what was read under the parent, so that it is browsed anew.
        /// </summary>
        void InvalidateCache([NotNull] object parentNode);

        bool IsBranch([CanBeNull] object parentNode, [NotNull] object node);

        bool IsLeaf([CanBeNull] object parentNode, [NotNull] object node);

        /// <summary>
        /// Whether the node is of this tree.
        /// </summary>
        bool IsMyNode([CanBeNull] object parentNode, [NotNull] object node);

        /// <summary>
        /// Whether the node may be chosen.
        /// </summary>
        bool IsSelectable([CanBeNull] object parentNode, [NotNull] object node);

        /// <summary>
        /// Whether the two nodes stand for the same thing.
        /// </summary>
        bool MatchNode([CanBeNull] object parentNode, [CanBeNull] object nodeA, [CanBeNull] object nodeB);

        void NodeAdded([NotNull] object parentNode, [NotNull] object node);
    }
}
