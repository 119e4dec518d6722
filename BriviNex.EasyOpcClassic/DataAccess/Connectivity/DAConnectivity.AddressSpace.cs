using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// The address space of the connectivity: the servers of this machine, with their branches and
    /// items under them (<see cref="DAAddressSpaceNode"/>).
    /// </summary>
    public partial class DAConnectivity : IAddressSpaceService
    {
        public IEnumerable<INavigableNode> BrowseChildren(INavigableNode parent)
        {
            if (parent == null)
                return _client.BrowseServers().Select(serverDescriptor => new DAAddressSpaceNode(serverDescriptor)).ToArray();
            var parentNode = (DAAddressSpaceNode)parent;
            return _client.BrowseNodes(parentNode.ServerDescriptor, parentNode.NodeElement?.ItemId ?? "")
                .Select(element => new DAAddressSpaceNode(parentNode, element)).ToArray();
        }
    }
}
