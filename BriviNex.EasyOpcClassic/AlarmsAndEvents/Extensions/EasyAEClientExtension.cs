using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;

namespace BriviNex.EasyOpc.AlarmsAndEvents.Extensions
{
    public static class EasyAEClientExtension
    {
        /// <summary>
        /// Finds a condition of an event category of a server, with its subconditions.
        /// </summary>
        /// <param name="conditionElement">The condition; null where it is not found.</param>
        /// <returns>Whether it is found: false where the server does not answer, or has no such
        /// category or condition.</returns>
        public static bool FindEventCondition([NotNull] this EasyAEClient client, [NotNull] ServerDescriptor serverDescriptor,
            long categoryId, [NotNull] string conditionName, [CanBeNull] out AEConditionElement conditionElement)
        {
            try
            {
                conditionElement = client.QueryCategoryConditions(serverDescriptor, categoryId).FirstOrDefault(condition => condition.Name == conditionName);
            }
            catch (COMException)
            {
                conditionElement = null;
            }
            return conditionElement != null;
        }
    }
}
