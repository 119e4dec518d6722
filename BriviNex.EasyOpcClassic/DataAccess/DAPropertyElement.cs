using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// A property of an OPC DA item, as browsing gives it, with its value when it was browsed.
    /// </summary>
    public class DAPropertyElement
    {
        public DAPropertyElement([NotNull] DAPropertyId propertyId, [NotNull] string description, [CanBeNull] object value)
        {
            PropertyId = propertyId;
            Description = description;
            Value = value;
        }

        [NotNull]
        public DAPropertyId PropertyId { get; }

        [NotNull]
        public string Description { get; }

        [CanBeNull]
        public object Value { get; }

        public override string ToString()
        {
            return $"{PropertyId} {Description}: {Value}";
        }
    }
}
