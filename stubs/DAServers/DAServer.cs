// Stand-in for classic OPC DA servers, which are COM servers on Windows: servers in this process,
// found by their ProgID, whose items have values that change over time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviNex.Stubs.DAServers
{
    /// <summary>
    /// An OPC DA server: its items, and their values as they are now.
    /// </summary>
    public sealed class DAServer
    {
        /// <summary>
        /// OPC_E_UNKNOWNITEMID: the server has no item of that id.
        /// </summary>
        public const int UnknownItemId = unchecked((int)0xC0040007);

        /// <summary>
        /// OPC_QUALITY_GOOD.
        /// </summary>
        public const int GoodQuality = 0xC0;

        private static readonly Dictionary<string, DAServer> Servers = new Dictionary<string, DAServer>(StringComparer.OrdinalIgnoreCase)
        {
            // The simulation server of the kit.
            ["BriviNex.KitServer.2"] = new DAServer(new Dictionary<string, Func<DateTime, object>>
            {
                // Rises by 1 a second from 0 to 100, then starts again.
                ["Demo.Ramp"] = now => Math.Round(now.TimeOfDay.TotalSeconds % 100, 1),
                // Counts up by 1 every 2 seconds.
                ["Demo.Counter"] = now => (int)(now.TimeOfDay.TotalSeconds / 2),
            }),
        };

        private readonly Dictionary<string, Func<DateTime, object>> _items;

        private DAServer(Dictionary<string, Func<DateTime, object>> items)
        {
            _items = new Dictionary<string, Func<DateTime, object>>(items, StringComparer.Ordinal);
        }

        /// <summary>
        /// The server of a ProgID on this machine, or null where none is registered.
        /// </summary>
        public static DAServer Find(string progId)
        {
            Servers.TryGetValue(progId, out DAServer server);
            return server;
        }

        /// <summary>
        /// The ProgIDs of the servers registered on this machine.
        /// </summary>
        public static IEnumerable<string> ProgIds => Servers.Keys;

        /// <summary>
        /// Browses a branch of the address space, whose item ids are made of names separated by dots.
        /// </summary>
        /// <param name="branchItemId">The branch; empty for the root.</param>
        /// <returns>0 (S_OK), or <see cref="UnknownItemId"/> where there is no such branch.</returns>
        public int Browse(string branchItemId, out string[] branchIds, out string[] leafIds)
        {
            string prefix = branchItemId.Length == 0 ? "" : branchItemId + ".";
            string[] children = _items.Keys.Where(itemId => itemId.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
            leafIds = children.Where(itemId => itemId.IndexOf('.', prefix.Length) < 0).ToArray();
            branchIds = children.Except(leafIds).Select(itemId => itemId.Substring(0, itemId.IndexOf('.', prefix.Length))).Distinct().ToArray();
            return children.Length == 0 ? UnknownItemId : 0;
        }

        /// <summary>
        /// Reads an item's value as it is now.
        /// </summary>
        /// <returns>0 (S_OK), or <see cref="UnknownItemId"/>.</returns>
        public int Read(string itemId, out object value, out int quality, out DateTime timestamp)
        {
            timestamp = DateTime.UtcNow;
            value = null;
            quality = 0;
            if (!_items.TryGetValue(itemId, out Func<DateTime, object> valueAt))
                return UnknownItemId;
            value = valueAt(timestamp);
            quality = GoodQuality;
            return 0;
        }
    }
}
