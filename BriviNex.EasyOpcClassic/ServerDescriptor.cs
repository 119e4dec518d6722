using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc
{
    /// <summary>
    /// Describes an OPC Classic server: its machine, its ProgID and its CLSID. As a URL:
    /// "opcda:ProgID/{CLSID}" for a server of this machine, "opcda://host/ProgID/{CLSID}" for one
    /// of another ("opcae:" for an Alarms and Events server); the braces may be escaped (%7B, %7D).
    /// </summary>
    [Serializable]
    public class ServerDescriptor
    {
        [NotNull] private readonly string _scheme = "opcda";

        /// <summary>
        /// Describes no server yet: its parts are empty.
        /// </summary>
        public ServerDescriptor()
        {
        }

        /// <exception cref="FormatException">The text is not an OPC Classic server URL.</exception>
        public ServerDescriptor([NotNull] string urlString)
        {
            int colon = urlString.IndexOf(':');
            if (colon <= 0)
                throw new FormatException($"\"{urlString}\" has no scheme.");
            _scheme = urlString.Substring(0, colon);
            string rest = Uri.UnescapeDataString(urlString.Substring(colon + 1));
            if (rest.StartsWith("//", StringComparison.Ordinal))
            {
                int slash = rest.IndexOf('/', 2);
                Location = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash + 1);
            }
            int classEnd = rest.IndexOf('/');
            ServerClass = classEnd < 0 ? rest : rest.Substring(0, classEnd);
            ObjectId = classEnd < 0 ? "" : rest.Substring(classEnd + 1);
            if (ServerClass.Length == 0)
                throw new FormatException($"\"{urlString}\" names no server.");
        }

        /// <summary>
        /// A copy of the server descriptor.
        /// </summary>
        public ServerDescriptor([NotNull] ServerDescriptor serverDescriptor)
        {
            _scheme = serverDescriptor._scheme;
            Location = serverDescriptor.Location;
            ServerClass = serverDescriptor.ServerClass;
            ObjectId = serverDescriptor.ObjectId;
        }

        /// <summary>
        /// The URL of the server, made of its parts.
        /// </summary>
        [NotNull]
        public string UrlString => _scheme + ":" + (Location.Length == 0 ? "" : "//" + Location + "/")
            + ServerClass + (ObjectId.Length == 0 ? "" : "/" + ObjectId);

        /// <summary>
        /// The machine of the server; empty for this machine.
        /// </summary>
        [NotNull]
        public string Location { get; set; } = "";

        /// <summary>
        /// The ProgID of the server, e.g. "BriviNex.KitServer.2".
        /// </summary>
        [NotNull]
        public string ServerClass { get; set; } = "";

        /// <summary>
        /// The CLSID of the server, e.g. "{c8a12f17-1e03-401e-b53d-6c654dd576da}"; empty where not given.
        /// </summary>
        [NotNull]
        public string ObjectId { get; set; } = "";

        /// <summary>
        /// Whether the server is on this machine: its location is empty, "localhost", "." or the
        /// name of this machine.
        /// </summary>
        internal bool IsLocal => Location.Length == 0 || Location == "." || string.Equals(Location, "localhost", StringComparison.OrdinalIgnoreCase)
            || string.Equals(Location, Environment.MachineName, StringComparison.OrdinalIgnoreCase);

        public override string ToString()
        {
            return UrlString;
        }
    }
}
