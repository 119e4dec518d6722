using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Navigation.Internal;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpc.UA.Connectivity;

namespace ConnectivityExplorer.Navigation
{
    /// <summary>
    /// Converts the last element of a browse path of the point editor to the node of the address
    /// space that it stands for: a DA server (<see cref="ServerDescriptor"/>) or a DA branch or
    /// item (<see cref="DANodeElement"/>, which keeps its server and parent where a connectivity
    /// browsed it), a UA endpoint (<see cref="UAEndpointDescriptor"/>) or a UA data node
    /// (<see cref="UANodeDescriptor"/>). The result is null where the element doesn't tell its node.
    /// </summary>
    internal class NavigableNodeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(INavigableNode) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(INavigableNode))
                return base.ConvertTo(context, culture, value, destinationType);
            switch (value)
            {
                case ServerDescriptor serverDescriptor:
                    return new DAAddressSpaceNode(serverDescriptor);
                case DANodeElement nodeElement:
                    return nodeElement.ServerDescriptor == null ? null : ToNode(nodeElement);
                case UAEndpointDescriptor endpointDescriptor:
                    return new UAAddressSpaceNode(endpointDescriptor);
                case UANodeDescriptor nodeDescriptor:
                    return FindNode(nodeDescriptor);
                default:
                    return null;
            }
        }

        [NotNull]
        private static DAAddressSpaceNode ToNode([NotNull] DANodeElement nodeElement)
        {
            return new DAAddressSpaceNode(nodeElement.Parent == null ? new DAAddressSpaceNode(nodeElement.ServerDescriptor) : ToNode(nodeElement.Parent), nodeElement);
        }

        /// <summary>
        /// A UA node doesn't know its endpoint: it is looked up by its node id among the data nodes
        /// of each endpoint of this machine, and the first endpoint that has it is taken.
        /// </summary>
        [CanBeNull]
        private static UAAddressSpaceNode FindNode([NotNull] UANodeDescriptor nodeDescriptor)
        {
            using (var client = new EasyUAClient())
            {
                foreach (UAEndpointDescriptor endpointDescriptor in client.DiscoverLocalEndpoints())
                {
                    try
                    {
                        if (client.BrowseDataNodes(endpointDescriptor).Any(node => node.NodeIdExpandedText == nodeDescriptor.NodeIdExpandedText))
                            return new UAAddressSpaceNode(new UAAddressSpaceNode(endpointDescriptor), nodeDescriptor);
                    }
                    catch (UAException)
                    {
                        // An endpoint that doesn't answer has no node to find.
                    }
                }
            }
            return null;
        }
    }
}
