// Stand-in for classic OPC DA servers, which are COM servers on Windows: servers in this process,
// found by their ProgID, whose items have values that change over time, or keep what is written,
// and the standard OPC DA item properties.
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

        /// <summary>
        /// How often, in milliseconds, the servers read their simulated devices (the item property
        /// "Server Scan Rate").
        /// </summary>
        private const float ScanRate = 100;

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
            }, new Dictionary<string, string[]>
            {
                // The description and the engineering units of each item.
                ["Demo.Ramp"] = new[] { "Rises by 1 a second from 0 to 100, then starts again", "s" },
                ["Demo.Counter"] = new[] { "Counts up by 1 every 2 seconds", "" },
                ["Demo.Register"] = new[] { "Keeps the value written to it", "" },
            }),
        };

        private readonly Dictionary<string, Func<DateTime, object>> _items;
        private readonly Dictionary<string, object> _registers;
        private readonly Dictionary<string, string[]> _texts;

        /// <param name="items">The simulated items, with their values at each time; they can't be written.</param>
        /// <param name="registers">The items that keep the value written, with their first values.</param>
        /// <param name="texts">The description and the engineering units of each item.</param>
        private DAServer(Dictionary<string, Func<DateTime, object>> items, Dictionary<string, object> registers, Dictionary<string, string[]> texts)
        {
            _items = new Dictionary<string, Func<DateTime, object>>(items, StringComparer.Ordinal);
            _registers = new Dictionary<string, object>(registers, StringComparer.Ordinal);
            _texts = texts;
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
        /// Reads the properties of an item as they are now: the standard ones that every item has
        /// (1 canonical data type, as a VARTYPE; 2 value; 3 quality; 4 timestamp; 5 access rights,
        /// 1 readable, 3 also writable; 6 scan rate), then its engineering units (100) and its
        /// description (101).
        /// </summary>
        /// <returns>0 (S_OK), or <see cref="UnknownItemId"/>.</returns>
        public int GetItemProperties(string itemId, out int[] propertyIds, out string[] descriptions, out object[] values)
        {
            propertyIds = null;
            descriptions = null;
            values = null;
            int result = Read(itemId, out object value, out int quality, out DateTime timestamp);
            if (result != 0)
                return result;
            bool writable;
            lock (_registers)
                writable = _registers.ContainsKey(itemId);
            string[] texts = _texts[itemId];
            propertyIds = new[] { 1, 2, 3, 4, 5, 6, 100, 101 };
            descriptions = new[] { "Item Canonical DataType", "Item Value", "Item Quality", "Item Timestamp", "Item Access Rights", "Server Scan Rate", "EU Units", "Item Description" };
            values = new object[] { VarType(value), value, (short)quality, timestamp, writable ? 3 : 1, ScanRate, texts[1], texts[0] };
            return 0;
        }

        /// <summary>
        /// The VARTYPE of a value: VT_I4, VT_R8, VT_BSTR or VT_BOOL; VT_VARIANT for any other.
        /// </summary>
        private static short VarType(object value)
        {
            switch (value)
            {
                case int _: return 3;
                case double _: return 5;
                case string _: return 8;
                case bool _: return 11;
                default: return 12;
            }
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
