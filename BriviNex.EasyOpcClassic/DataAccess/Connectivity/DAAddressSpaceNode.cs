using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// A node of the OPC DA address space: a server, or a branch or an item of it. Nodes are equal
    /// where their server and item id are.
    /// </summary>
    public class DAAddressSpaceNode : INavigableNode
    {
        /// <summary>
        /// The node of a server.
        /// </summary>
        public DAAddressSpaceNode([NotNull] ServerDescriptor serverDescriptor)
        {
            ServerDescriptor = serverDescriptor;
        }

        /// <summary>
        /// The node of a branch or an item, under its parent's node.
        /// </summary>
        public DAAddressSpaceNode([NotNull] DAAddressSpaceNode parent, [NotNull] DANodeElement nodeElement)
            : this(parent.ServerDescriptor)
        {
            Parent = parent;
            NodeElement = nodeElement;
        }

        [NotNull]
        public ServerDescriptor ServerDescriptor { get; }

        /// <summary>
        /// The branch or item; null for the node of the server.
        /// </summary>
        [CanBeNull]
        public DANodeElement NodeElement { get; }

        public INavigableNode Parent { get; }

        public string DisplayName => NodeElement?.Name ?? ServerDescriptor.UrlString;

        public bool IsLeaf => NodeElement != null && !NodeElement.IsBranch;

        public override bool Equals(object obj)
        {
            return obj is DAAddressSpaceNode other
                && string.Equals(other.ServerDescriptor.UrlString, ServerDescriptor.UrlString, StringComparison.OrdinalIgnoreCase)
                && other.NodeElement?.ItemId == NodeElement?.ItemId;
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ServerDescriptor.UrlString) ^ (NodeElement?.ItemId.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
