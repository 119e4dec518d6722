using JetBrains.Annotations;

namespace BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace
{
    /// <summary>
    /// An area or a source of an OPC Alarms and Events server, as browsing gives it.
    /// </summary>
    public class AENodeElement
    {
        public AENodeElement([NotNull] string name, [NotNull] string qualifiedName, bool isArea)
        {
            Name = name;
            QualifiedName = qualifiedName;
            IsArea = isArea;
        }

        [NotNull]
        public string Name { get; }

        /// <summary>
        /// The name with those of the areas above it.
        /// </summary>
        [NotNull]
        public string QualifiedName { get; }

        /// <summary>
        /// Whether it is an area (which holds areas and sources) rather than a source.
        /// </summary>
        public bool IsArea { get; }
    }
}
