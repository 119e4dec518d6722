using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// The service of a connectivity that browses its points: a tree of nodes (e.g. servers,
    /// branches and items), some of which are points. A node is given by its path, the nodes from
    /// the top down.
    /// </summary>
    public interface IBrowsePointService
    {
        /// <summary>
        /// The types of the points of the connectivity.
        /// </summary>
        [NotNull]
        IEnumerable<Type> PointTypes { get; }

        /// <summary>
        /// The nodes under the node at the path; for an empty path, the top nodes.
        /// </summary>
        /// <exception cref="Exception">The node can't be browsed; the message tells why.</exception>
        [NotNull]
        IEnumerable<object> BrowseNodes([NotNull] IList<object> nodePath);

        /// <summary>
        /// The point of the node at the path, or null where the node is not a point.
        /// </summary>
        [CanBeNull]
        object GetPoint([NotNull] IList<object> nodePath);
    }
}
