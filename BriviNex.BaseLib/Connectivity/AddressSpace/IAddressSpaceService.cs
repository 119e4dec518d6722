using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.BaseLib.Connectivity.AddressSpace
{
    /// <summary>
    /// The service of a connectivity that browses its address space, as a tree of nodes that can be
    /// navigated to.
    /// </summary>
    public interface IAddressSpaceService
    {
        /// <summary>
        /// The nodes under a node that this service gave; for null, the top nodes.
        /// </summary>
        /// <exception cref="Exception">The node can't be browsed; the message tells why.</exception>
        [NotNull]
        IEnumerable<INavigableNode> BrowseChildren([CanBeNull] INavigableNode parent);
    }
}
