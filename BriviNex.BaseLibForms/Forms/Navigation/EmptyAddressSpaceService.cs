using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.BaseLib.Forms.Navigation
{
    /// <summary>
    /// An address space with no nodes: what the address space controls show until they are given
    /// a service.
    /// </summary>
    internal sealed class EmptyAddressSpaceService : IAddressSpaceService
    {
        public static readonly EmptyAddressSpaceService Instance = new EmptyAddressSpaceService();

        public IEnumerable<INavigableNode> BrowseChildren(INavigableNode parent)
        {
            return Enumerable.Empty<INavigableNode>();
        }
    }
}
