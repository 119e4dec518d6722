using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using BriviNex.BaseLib.Browsing;
using BriviNex.BaseLib.Composition;
using BriviNex.BaseLib.Forms.Browsing.Parts;

namespace BriviNex.BaseLib.Forms.Browsing.Generalized.Internal
{
    /// <summary>
    /// What a browse dialog browses and how: the tree, its presentation and the node to start at.
    /// </summary>
    public interface IBrowseSupport : IDisposable
    {
        /// <summary>
        /// The path from the root to the node to show first.
        /// </summary>
        [NotNull]
        IEnumerable<object> CurrentPath { get; }

        /// <summary>
        /// The depth below which nothing is chosen (the root is at 0).
        /// </summary>
        int MinimumLevel { get; }

        bool MultiSelect { get; }

        [NotNull]
        IEnumerable<IEnumerable<object>> SelectedNodePaths { get; }

        BrowseTerminalNodePlace TerminalNodePlace { get; }

        [NotNull]
        IBrowseable CreateBrowseable();

        [NotNull]
        IBrowsePresentation CreateBrowsePresentation();

        [NotNull]
        BrowseNodesControlOptions CreateControlOptions();

        [NotNull]
        INodePresentation CreateNodePresentation();

        /// <summary>
        /// Whether the node may be chosen, besides what the tree says.
        /// </summary>
        bool SelectableFilter([NotNull] object node);
    }

    /// <summary>
    /// Where the nodes that end the browsing are.
    /// </summary>
    public enum BrowseTerminalNodePlace
    {
        /// <summary>Among the leaves.</summary>
        Terminal,
        /// <summary>Among the branches and the leaves.</summary>
        Nonterminal,
    }
}
