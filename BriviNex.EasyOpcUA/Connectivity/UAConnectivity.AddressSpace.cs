using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// The address space of the connectivity: the endpoints of this machine, with the data nodes of
    /// their servers under them (<see cref="UAAddressSpaceNode"/>).
    /// </summary>
    public partial class UAConnectivity : IAddressSpaceService
    {
        public IEnumerable<INavigableNode> BrowseChildren(INavigableNode parent)
        {
            if (parent == null)
                return _client.DiscoverLocalEndpoints().Select(endpointDescriptor => new UAAddressSpaceNode(endpointDescriptor)).ToArray();
            var parentNode = (UAAddressSpaceNode)parent;
            return _client.BrowseDataNodes(parentNode.EndpointDescriptor)
                .Select(nodeDescriptor => new UAAddressSpaceNode(parentNode, nodeDescriptor)).ToArray();
        }
    }
}
