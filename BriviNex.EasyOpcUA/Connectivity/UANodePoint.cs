using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// A point that is the value of an OPC UA node of a server.
    /// </summary>
    [Serializable]
    public class UANodePoint
    {
        [CanBeNull]
        public UAEndpointDescriptor EndpointDescriptor { get; set; }

        [CanBeNull]
        public UANodeDescriptor NodeDescriptor { get; set; }

        public override string ToString()
        {
            return EndpointDescriptor + " " + NodeDescriptor;
        }
    }
}
