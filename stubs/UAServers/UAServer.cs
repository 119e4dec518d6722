// Stand-in for OPC UA servers, which are other machines that the OPC UA stack reaches over TCP:
// servers in this process, one per endpoint, with the address spaces of AddressSpaces.txt and
// values that change over time or keep what is written. Nothing is sent over a network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BriviNex.Stubs.UAServers
{
    /// <summary>
    /// An OPC UA server at one endpoint: its namespace table and its nodes.
    /// </summary>
    public sealed class UAServer
    {
        public const uint Good = 0;
        public const uint BadWaitingForInitialData = 0x80320000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadNotWritable = 0x803B0000;

        private static readonly Lazy<Dictionary<string, UAServer>> Servers = new Lazy<Dictionary<string, UAServer>>(Load);
        private static readonly Regex Group = new Regex(@"\{([^{}]*)\}");

        private readonly Dictionary<string, int> _namespaceIndexes = new Dictionary<string, int>(StringComparer.Ordinal);
        private readonly Dictionary<string, Node> _nodes = new Dictionary<string, Node>(StringComparer.Ordinal);

        /// <summary>
        /// The endpoints of all the servers, as a discovery server of this machine knows them.
        /// </summary>
        public static IEnumerable<string> EndpointUrls => Servers.Value.Keys;

        /// <summary>
        /// The ids of the server's nodes, e.g. "ns=4;s=Name", in their order.
        /// </summary>
        public IEnumerable<string> NodeIds => _nodes.Keys.Select(key => "ns=" + key.Replace("|", ";"));

        /// <summary>
        /// The server at an endpoint of this machine, or null when no server is there.
        /// </summary>
        public static UAServer Find(string endpointUrl)
        {
            Servers.Value.TryGetValue(endpointUrl.TrimEnd('/'), out UAServer server);
            return server;
        }

        /// <summary>
        /// The index of a namespace URI in the server's namespace table, or -1.
        /// </summary>
        public int GetNamespaceIndex(string namespaceUri)
        {
            return _namespaceIndexes.TryGetValue(namespaceUri, out int index) ? index : -1;
        }

        /// <summary>
        /// Reads the value of a node, as it is now.
        /// </summary>
        /// <param name="namespaceIndex">The namespace of the node.</param>
        /// <param name="identifier">The identifier with its type, e.g. "s=Name" or "i=12".</param>
        /// <param name="value">The value, or null.</param>
        /// <returns>The status code: Good, or Bad for a node that the server lacks or that has no value.</returns>
        public uint Read(int namespaceIndex, string identifier, out object value)
        {
            value = null;
            if (!_nodes.TryGetValue(namespaceIndex + "|" + identifier, out Node node))
                return BadNodeIdUnknown;
            if (node.Kind == "register")
            {
                lock (node)
                    value = node.Value;
                return Good;
            }
            // The value takes its next step each period, each node at its own second.
            long step = ((long)(DateTime.UtcNow - DateTime.MinValue).TotalSeconds + node.Offset) / node.Period;
            switch (node.Kind)
            {
                case "toggle":
                    value = step % 2 == 0;
                    return Good;
                case "counter":
                    value = (int)(step % int.MaxValue);
                    return Good;
                case "ramp":
                    value = (double)(step % 100);
                    return Good;
                case "text":
                    value = "Step " + step.ToString(CultureInfo.InvariantCulture);
                    return Good;
                default:
                    return BadWaitingForInitialData;
            }
        }

        /// <summary>
        /// Writes the value of a node, which keeps it.
        /// </summary>
        /// <returns>The status code: Good; BadNotWritable for a simulated node; or BadNodeIdUnknown.</returns>
        public uint Write(int namespaceIndex, string identifier, object value)
        {
            if (!_nodes.TryGetValue(namespaceIndex + "|" + identifier, out Node node))
                return BadNodeIdUnknown;
            if (node.Kind != "register")
                return BadNotWritable;
            lock (node)
                node.Value = value;
            return Good;
        }

        private static Dictionary<string, UAServer> Load()
        {
            var servers = new Dictionary<string, UAServer>(StringComparer.Ordinal);
            UAServer server = null;
            using (Stream stream = typeof(UAServer).Assembly.GetManifestResourceStream("AddressSpaces.txt"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                        continue;
                    string[] words = line.Split(new[] { ' ' }, 3);
                    if (words[0] == "endpoint")
                        servers.Add(words[1], server = new UAServer());
                    else if (words[0] == "namespace")
                        server._namespaceIndexes.Add(words[2], int.Parse(words[1], CultureInfo.InvariantCulture));
                    else
                        server.AddNodes(line);
                }
            }
            return servers;
        }

        /// <summary>
        /// Adds the nodes of a line "NODE-ID KIND [PERIOD]".
        /// </summary>
        private void AddNodes(string line)
        {
            string[] words = line.Split(' ');
            bool hasPeriod = int.TryParse(words[words.Length - 1], NumberStyles.None, CultureInfo.InvariantCulture, out int period);
            int patternWords = words.Length - (hasPeriod ? 2 : 1);
            string kind = words[patternWords];
            string pattern = string.Join(" ", words, 0, patternWords);
            if (!hasPeriod)
                period = 1;
            foreach (string nodeId in Expand(pattern))
            {
                // "ns=4;s=Name" is keyed "4|s=Name"; a node id without ns= is in namespace 0.
                Match match = Regex.Match(nodeId, @"^(?:ns=(\d+);)?(.*)$");
                string index = match.Groups[1].Success ? match.Groups[1].Value : "0";
                _nodes.Add(index + "|" + match.Groups[2].Value, new Node(kind, period, _nodes.Count));
            }
        }

        /// <summary>
        /// Each text that a pattern stands for, the first group varying slowest.
        /// </summary>
        private static IEnumerable<string> Expand(string pattern)
        {
            Match match = Group.Match(pattern);
            if (!match.Success)
                return new[] { pattern };
            string head = pattern.Substring(0, match.Index);
            IEnumerable<string> tails = Expand(pattern.Substring(match.Index + match.Length)).ToArray();
            return Alternatives(match.Groups[1].Value).SelectMany(a => tails.Select(t => head + a + t));
        }

        private static IEnumerable<string> Alternatives(string group)
        {
            Match range = Regex.Match(group, @"^(\d+)\.\.(\d+)(?::(.+))?$");
            if (!range.Success)
                return group.Split('|');
            int first = int.Parse(range.Groups[1].Value, CultureInfo.InvariantCulture);
            int last = int.Parse(range.Groups[2].Value, CultureInfo.InvariantCulture);
            return Enumerable.Range(first, last - first + 1)
                .Select(i => i.ToString(range.Groups[3].Success ? range.Groups[3].Value : "D", CultureInfo.InvariantCulture));
        }

        private sealed class Node
        {
            public Node(string kind, int period, int offset)
            {
                Kind = kind;
                Period = period;
                Offset = offset;
            }

            public string Kind { get; }

            public int Period { get; }

            public int Offset { get; }

            /// <summary>
            /// The value written into a register.
            /// </summary>
            public object Value { get; set; } = 0;
        }
    }
}
