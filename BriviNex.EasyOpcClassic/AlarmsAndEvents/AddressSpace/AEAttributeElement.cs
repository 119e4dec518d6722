using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace
{
    /// <summary>
    /// An attribute that the events of a category of an OPC Alarms and Events server carry.
    /// </summary>
    public class AEAttributeElement
    {
        public AEAttributeElement(long attributeId, [NotNull] string description, [NotNull] Type dataType)
        {
            AttributeId = attributeId;
            Description = description;
            DataType = dataType;
        }

        public long AttributeId { get; }

        [NotNull]
        public string Description { get; }

        [NotNull]
        public Type DataType { get; }
    }
}
