// Stand-in for classic OPC DA servers, which are COM servers on Windows: servers in this process,
// found by their ProgID, whose items have values that change over time, or keep what is written.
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
        /// OPC_E_BADRIGHTS: the item's access rights do not allow the operation.
        /// </summary>
        public const int BadRights = unchecked((int)0xC0040006);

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
            }, new Dictionary<string, object>
            {
                // Keeps the value written, an Int32 at first.
                ["Demo.Register"] = 0,
            }),
        };

        private readonly Dictionary<string, Func<DateTime, object>> _items;
        private readonly Dictionary<string, object> _registers;

        /// <param name="items">The simulated items, with their values at each time; they can't be written.</param>
        /// <param name="registers">The items that keep the value written, with their first values.</param>
        private DAServer(Dictionary<string, Func<DateTime, object>> items, Dictionary<string, object> registers)
        {
            _items = new Dictionary<string, Func<DateTime, object>>(items, StringComparer.Ordinal);
            _registers = new Dictionary<string, object>(registers, StringComparer.Ordinal);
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
            string[] children = _items.Keys.Concat(_registers.Keys).Where(itemId => itemId.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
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
            lock (_registers)
            {
                if (_registers.TryGetValue(itemId, out value))
                {
                    quality = GoodQuality;
                    return 0;
                }
            }
            if (!_items.TryGetValue(itemId, out Func<DateTime, object> valueAt))
                return UnknownItemId;
            value = valueAt(timestamp);
            quality = GoodQuality;
            return 0;
        }

        /// <summary>
        /// Writes a value into an item, which keeps it.
        /// </summary>
        /// <returns>0 (S_OK); <see cref="BadRights"/> for a simulated item; or <see cref="UnknownItemId"/>.</returns>
        public int Write(string itemId, object value)
        {
            lock (_registers)
            {
                if (_registers.ContainsKey(itemId))
                {
                    _registers[itemId] = value;
                    return 0;
                }
            }
            return _items.ContainsKey(itemId) ? BadRights : UnknownItemId;
        }
    }
}
