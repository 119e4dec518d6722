// Stand-in for classic OPC Alarms & Events servers, which are COM servers on Windows: servers in
// this process, found by their ProgID, with the event categories, conditions, subconditions and
// attributes, and the areas and sources, of EventSpaces.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BriviNex.Stubs.AEServers
{
    /// <summary>
    /// An OPC Alarms & Events server: its event categories and its area space.
    /// </summary>
    public sealed class AEServer
    {
        /// <summary>
        /// E_INVALIDARG: the server has no such category, condition or area.
        /// </summary>
        public const int InvalidArgument = unchecked((int)0x80070057);

        /// <summary>
        /// The event types of the categories (OPC_SIMPLE_EVENT, OPC_TRACKING_EVENT, OPC_CONDITION_EVENT).
        /// </summary>
        public const int SimpleEvent = 1, TrackingEvent = 2, ConditionEvent = 4;

        private static readonly Lazy<Dictionary<string, AEServer>> Servers = new Lazy<Dictionary<string, AEServer>>(Load);
        private static readonly string[] EventTypeNames = { "simple", "tracking", "condition" };

        private readonly List<Category> _categories = new List<Category>();
        private readonly Dictionary<string, string[]> _subconditionNames = new Dictionary<string, string[]>(StringComparer.Ordinal);
        private readonly List<string> _areas = new List<string>();
        private readonly List<string> _sources = new List<string>();

        /// <summary>
        /// The server of a ProgID on this machine, or null where none is registered.
        /// </summary>
        public static AEServer Find(string progId)
        {
            Servers.Value.TryGetValue(progId, out AEServer server);
            return server;
        }

        /// <summary>
        /// The ProgIDs of the servers registered on this machine.
        /// </summary>
        public static IEnumerable<string> ProgIds => Servers.Value.Keys;

        /// <summary>
        /// The categories of the event types given (a combination of <see cref="SimpleEvent"/>,
        /// <see cref="TrackingEvent"/> and <see cref="ConditionEvent"/>).
        /// </summary>
        public void QueryEventCategories(int eventTypes, out int[] categoryIds, out string[] descriptions)
        {
            Category[] categories = _categories.Where(category => (category.EventType & eventTypes) != 0).ToArray();
            categoryIds = categories.Select(category => category.Id).ToArray();
            descriptions = categories.Select(category => category.Description).ToArray();
        }

        /// <returns>0 (S_OK), or <see cref="InvalidArgument"/> for a category that the server lacks.</returns>
        public int QueryConditionNames(int categoryId, out string[] conditionNames)
        {
            Category category = _categories.FirstOrDefault(c => c.Id == categoryId);
            conditionNames = category?.ConditionNames.ToArray();
            return category == null ? InvalidArgument : 0;
        }

        /// <returns>0 (S_OK), or <see cref="InvalidArgument"/> for a condition that the server lacks.</returns>
        public int QuerySubconditionNames(string conditionName, out string[] subconditionNames)
        {
            return _subconditionNames.TryGetValue(conditionName, out subconditionNames) ? 0 : InvalidArgument;
        }

        /// <returns>0 (S_OK), or <see cref="InvalidArgument"/> for a category that the server lacks.</returns>
        public int QueryEventAttributes(int categoryId, out int[] attributeIds, out string[] descriptions, out Type[] types)
        {
            Category category = _categories.FirstOrDefault(c => c.Id == categoryId);
            attributeIds = category?.Attributes.Select(attribute => attribute.Id).ToArray();
            descriptions = category?.Attributes.Select(attribute => attribute.Description).ToArray();
            types = category?.Attributes.Select(attribute => attribute.Type).ToArray();
            return category == null ? InvalidArgument : 0;
        }

        /// <summary>
        /// The areas and the sources right under an area, by their paths ("Plant/Tank Farm").
        /// </summary>
        /// <param name="areaPath">The area; empty for the root.</param>
        /// <returns>0 (S_OK), or <see cref="InvalidArgument"/> for an area that the server lacks.</returns>
        public int BrowseArea(string areaPath, out string[] areaPaths, out string[] sourcePaths)
        {
            bool IsChild(string path) => path.Length > areaPath.Length && path.LastIndexOf('/') == (areaPath.Length == 0 ? -1 : areaPath.Length)
                && path.StartsWith(areaPath, StringComparison.Ordinal);
            areaPaths = _areas.Where(IsChild).ToArray();
            sourcePaths = _sources.Where(IsChild).ToArray();
            return areaPath.Length == 0 || _areas.Contains(areaPath) ? 0 : InvalidArgument;
        }

        private static Dictionary<string, AEServer> Load()
        {
            var servers = new Dictionary<string, AEServer>(StringComparer.OrdinalIgnoreCase);
            AEServer server = null;
            using (Stream stream = typeof(AEServer).Assembly.GetManifestResourceStream("EventSpaces.txt"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                        continue;
                    string[] words = line.Split(new[] { ' ' }, 2);
                    string[] parts = words[1].Split(new[] { ' ' }, 3);
                    Category category = server?._categories.LastOrDefault();
                    switch (words[0])
                    {
                        case "server":
                            servers.Add(words[1], server = new AEServer());
                            break;
                        case "category":
                            server._categories.Add(new Category(int.Parse(parts[0], CultureInfo.InvariantCulture),
                                1 << Array.IndexOf(EventTypeNames, parts[1]), parts[2]));
                            break;
                        case "attribute":
                            category.Attributes.Add(new Attribute(int.Parse(parts[0], CultureInfo.InvariantCulture), Type.GetType("System." + parts[1], true), parts[2]));
                            break;
                        case "condition":
                            string[] condition = words[1].Split(':');
                            category.ConditionNames.Add(condition[0]);
                            server._subconditionNames.Add(condition[0], condition[1].Split(',').Select(name => name.Trim()).ToArray());
                            break;
                        case "area":
                            server._areas.Add(words[1]);
                            break;
                        case "source":
                            server._sources.Add(words[1]);
                            break;
                    }
                }
            }
            return servers;
        }

        private sealed class Category
        {
            public Category(int id, int eventType, string description)
            {
                Id = id;
                EventType = eventType;
                Description = description;
            }

            public int Id { get; }

            public int EventType { get; }

            public string Description { get; }

            public List<string> ConditionNames { get; } = new List<string>();

            public List<Attribute> Attributes { get; } = new List<Attribute>();
        }

        private sealed class Attribute
        {
            public Attribute(int id, Type type, string description)
            {
                Id = id;
                Type = type;
                Description = description;
            }

            public int Id { get; }

            public Type Type { get; }

            public string Description { get; }
        }
    }
}
