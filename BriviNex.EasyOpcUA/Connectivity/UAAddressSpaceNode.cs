using JetBrains.Annotations;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// A node of the OPC UA address space: an endpoint, or a data node of its server. Nodes are
    /// equal where their endpoint URL and node id text are.
    /// </summary>
    public class UAAddressSpaceNode : INavigableNode
    {
        /// <summary>
        /// The node of an endpoint.
        /// </summary>
        public UAAddressSpaceNode([NotNull] UAEndpointDescriptor endpointDescriptor)
        {
            EndpointDescriptor = endpointDescriptor;
        }

        /// <summary>
        /// The node of a data node, under its endpoint's node.
        /// </summary>
        public UAAddressSpaceNode([NotNull] UAAddressSpaceNode parent, [NotNull] UANodeDescriptor nodeDescriptor)
            : this(parent.EndpointDescriptor)
        {
            Parent = parent;
            NodeDescriptor = nodeDescriptor;
        }

        [NotNull]
        public UAEndpointDescriptor EndpointDescriptor { get; }

        /// <summary>
        /// The data node; null for the node of the endpoint.
        /// </summary>
        [CanBeNull]
        public UANodeDescriptor NodeDescriptor { get; }

        public INavigableNode Parent { get; }

        public string DisplayName => NodeDescriptor?.NodeIdExpandedText ?? EndpointDescriptor.UrlString;

        public bool IsLeaf => NodeDescriptor != null;

        public override bool Equals(object obj)
        {
            return obj is UAAddressSpaceNode other && other.EndpointDescriptor.Equals(EndpointDescriptor)
                && other.NodeDescriptor?.NodeIdExpandedText == NodeDescriptor?.NodeIdExpandedText;
        }

        public override int GetHashCode()
        {
            return EndpointDescriptor.GetHashCode() ^ (NodeDescriptor?.NodeIdExpandedText.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
