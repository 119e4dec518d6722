using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.Stubs.AEServers;

namespace BriviNex.EasyOpc.AlarmsAndEvents
{
    /// <summary>
    /// A client of OPC Alarms and Events servers. It queries a server's event categories, their
    /// conditions and attributes, and browses its areas and sources.
    /// </summary>
    public class EasyAEClient : Component
    {
        /// <summary>
        /// CONNECT_E_NOCONNECTION: no server of that class answers on that machine.
        /// </summary>
        private const int NoConnection = unchecked((int)0x80040200);

        /// <summary>
        /// The event categories of the event types given, those of each type together.
        /// </summary>
        /// <exception cref="COMException">The server does not answer.</exception>
        [NotNull]
        public AECategoryElement[] QueryEventCategories([NotNull] ServerDescriptor serverDescriptor, AEEventTypes eventTypes)
        {
            AEServer server = FindServer(serverDescriptor);
            return new[] { AEEventTypes.Simple, AEEventTypes.Tracking, AEEventTypes.Condition }.Where(eventType => (eventTypes & eventType) != 0)
                .SelectMany(eventType =>
                {
                    server.QueryEventCategories((int)eventType, out int[] categoryIds, out string[] descriptions);
                    return categoryIds.Select((categoryId, i) => new AECategoryElement(categoryId, eventType, descriptions[i]));
                }).ToArray();
        }

        /// <summary>
        /// The conditions of an event category, each with its subconditions.
        /// </summary>
        /// <exception cref="COMException">The server does not answer, or has no such category.</exception>
        [NotNull]
        public AEConditionElement[] QueryCategoryConditions([NotNull] ServerDescriptor serverDescriptor, long categoryId)
        {
            AEServer server = FindServer(serverDescriptor);
            Check(server.QueryConditionNames((int)categoryId, out string[] conditionNames), $"The server has no event category {categoryId}.");
            return conditionNames.Select(conditionName =>
            {
                Check(server.QuerySubconditionNames(conditionName, out string[] subconditionNames), $"The server has no condition \"{conditionName}\".");
                return new AEConditionElement(conditionName, subconditionNames);
            }).ToArray();
        }

        /// <summary>
        /// The attributes that the events of a category carry.
        /// </summary>
        /// <exception cref="COMException">The server does not answer, or has no such category.</exception>
        [NotNull]
        public AEAttributeElement[] QueryCategoryAttributes([NotNull] ServerDescriptor serverDescriptor, long categoryId)
        {
            int result = FindServer(serverDescriptor).QueryEventAttributes((int)categoryId, out int[] attributeIds, out string[] descriptions, out System.Type[] types);
            Check(result, $"The server has no event category {categoryId}.");
            return attributeIds.Select((attributeId, i) => new AEAttributeElement(attributeId, descriptions[i], types[i])).ToArray();
        }

        /// <summary>
        /// The areas, then the sources, under an area of a server.
        /// </summary>
        /// <param name="parentQualifiedName">The area; empty for the root.</param>
        /// <exception cref="COMException">The server does not answer, or has no such area.</exception>
        [NotNull]
        public AENodeElement[] BrowseNodes([NotNull] ServerDescriptor serverDescriptor, [NotNull] string parentQualifiedName)
        {
            int result = FindServer(serverDescriptor).BrowseArea(parentQualifiedName, out string[] areaNames, out string[] sourceNames);
            Check(result, $"The server has no area \"{parentQualifiedName}\".");
            string NameOf(string qualifiedName) => qualifiedName.Substring(parentQualifiedName.Length == 0 ? 0 : parentQualifiedName.Length + 1);
            return areaNames.Select(name => new AENodeElement(NameOf(name), name, true))
                .Concat(sourceNames.Select(name => new AENodeElement(NameOf(name), name, false))).ToArray();
        }

        /// <exception cref="COMException">No server of that class answers on that machine.</exception>
        [NotNull]
        private static AEServer FindServer([NotNull] ServerDescriptor serverDescriptor)
        {
            AEServer server = serverDescriptor.IsLocal ? AEServer.Find(serverDescriptor.ServerClass) : null;
            return server ?? throw new COMException(
                $"No server \"{serverDescriptor.ServerClass}\" answers on {(serverDescriptor.Location.Length == 0 ? "this machine" : "\"" + serverDescriptor.Location + "\"")}.", NoConnection);
        }

        /// <exception cref="COMException">The result is an error.</exception>
        private static void Check(int result, [NotNull] string message)
        {
            if (result != 0)
                throw new COMException(message, result);
        }
    }
}
