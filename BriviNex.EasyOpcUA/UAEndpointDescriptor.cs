using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// Describes the endpoint of an OPC UA server by its URL, e.g. "opc.tcp://host:4840/path".
    /// </summary>
    [Serializable]
    public class UAEndpointDescriptor
    {
        public UAEndpointDescriptor([NotNull] string urlString)
        {
            UrlString = urlString;
        }

        [NotNull]
        public string UrlString { get; }

        public static implicit operator UAEndpointDescriptor([CanBeNull] string urlString)
        {
            return urlString == null ? null : new UAEndpointDescriptor(urlString);
        }

        public override bool Equals(object obj)
        {
            return obj is UAEndpointDescriptor other && other.UrlString == UrlString;
        }

        public override int GetHashCode()
        {
            return UrlString.GetHashCode();
        }

        public override string ToString()
        {
            return UrlString;
        }
    }
}
