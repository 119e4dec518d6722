using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// A point that is an OPC DA item of a server.
    /// </summary>
    [Serializable]
    public class DAItemPoint
    {
        [CanBeNull]
        public ServerDescriptor ServerDescriptor { get; set; }

        [CanBeNull]
        public DAItemDescriptor ItemDescriptor { get; set; }

        public override string ToString()
        {
            return ServerDescriptor + " " + ItemDescriptor;
        }
    }
}
