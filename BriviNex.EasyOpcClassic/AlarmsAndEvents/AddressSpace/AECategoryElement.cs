/*
 * Holds an event category as EasyAEClient.QueryEventCategories builds it from a server's reply:
 * its id, the event type it was queried under, and its description.
 */
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace
{
    /// <summary>
    /// An event category of an OPC Alarms and Events server.
    /// </summary>
    public class AECategoryElement
    {
        public AECategoryElement(long categoryId, AEEventTypes eventType, [NotNull] string description)
        {
            CategoryId = categoryId;
            EventType = eventType;
            Description = description;
        }

        public long CategoryId { get; }

        /// <summary>
        /// Where EasyAEClient builds it, a single flag: Simple, Tracking or Condition, never All.
        /// </summary>
        public AEEventTypes EventType { get; }

        [NotNull]
        public string Description { get; }

        public override string ToString()
        {
            return Description;
        }
    }
}
