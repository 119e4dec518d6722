using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// Describes the endpoint of an OPC UA server by its URL, e.g. "opc.tcp://host:4840/path"; an
    /// empty URL describes none.
    /// </summary>
    [Serializable]
    [Editor("BriviNex.EasyOpc.UA.Design.UAEndpointDescriptorEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public class UAEndpointDescriptor
    {
        private static readonly Regex HostPattern = new Regex(@"^(?<scheme>[^:/]+://)(?<host>[^:/]*)(?<rest>.*)$");

        public UAEndpointDescriptor([NotNull] string urlString)
        {
            UrlString = urlString;
        }

        /// <summary>
        /// A copy of the endpoint descriptor.
        /// </summary>
        public UAEndpointDescriptor([NotNull] UAEndpointDescriptor endpointDescriptor)
            : this(endpointDescriptor.UrlString)
        {
        }

        [NotNull]
        public string UrlString { get; private set; }

        /// <summary>
        /// The host of the URL; null where the URL has none. Setting it puts the host into the URL.
        /// </summary>
        [CanBeNull]
        public string Host
        {
            get
            {
                Match match = HostPattern.Match(UrlString);
                return match.Success ? match.Groups["host"].Value : null;
            }
            set
            {
                Match match = HostPattern.Match(UrlString);
                if (match.Success)
                    UrlString = match.Groups["scheme"].Value + value + match.Groups["rest"].Value;
            }
        }

        /// <summary>
        /// Whether the descriptor describes no endpoint (its URL is empty).
        /// </summary>
        public bool IsNull => UrlString.Length == 0;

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
