using JetBrains.Annotations;

namespace BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace
{
    /// <summary>
    /// A condition of an event category of an OPC Alarms and Events server, with its subconditions.
    /// </summary>
    public class AEConditionElement
    {
        public AEConditionElement([NotNull] string name, [NotNull] string[] subconditionNames)
        {
            Name = name;
            SubconditionNames = subconditionNames;
        }

        [NotNull]
        public string Name { get; }

        [NotNull]
        public string[] SubconditionNames { get; }
    }
}
