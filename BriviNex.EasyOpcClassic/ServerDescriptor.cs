using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc
{
    /// <summary>
    /// Describes an OPC Classic server by its URL: "opcda:ProgID/{CLSID}" for a server of this
    /// machine, "opcda://host/ProgID/{CLSID}" for one of another; the braces may be escaped
    /// (%7B, %7D).
    /// </summary>
    [Serializable]
    public class ServerDescriptor
    {
        /// <exception cref="FormatException">The text is not an OPC Classic server URL.</exception>
        public ServerDescriptor([NotNull] string urlString)
        {
            UrlString = urlString;
            int colon = urlString.IndexOf(':');
            if (colon <= 0)
                throw new FormatException($"\"{urlString}\" has no scheme.");
            string rest = Uri.UnescapeDataString(urlString.Substring(colon + 1));
            if (rest.StartsWith("//", StringComparison.Ordinal))
            {
                int slash = rest.IndexOf('/', 2);
                MachineName = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash + 1);
            }
            int classEnd = rest.IndexOf('/');
            ServerClass = classEnd < 0 ? rest : rest.Substring(0, classEnd);
            if (ServerClass.Length == 0)
                throw new FormatException($"\"{urlString}\" names no server.");
        }

        [NotNull]
        public string UrlString { get; }

        /// <summary>
        /// The machine of the server; empty for this machine.
        /// </summary>
        [NotNull]
        public string MachineName { get; } = "";

        /// <summary>
        /// The ProgID of the server, e.g. "BriviNex.KitServer.2".
        /// </summary>
        [NotNull]
        public string ServerClass { get; }

        public override string ToString()
        {
            return UrlString;
        }
    }
}
