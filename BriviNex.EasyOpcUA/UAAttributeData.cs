using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// The value of a node's attribute, with its status.
    /// </summary>
    public class UAAttributeData
    {
        public UAAttributeData([CanBeNull] object value, UAStatusCode statusCode)
        {
            Value = value;
            StatusCode = statusCode;
        }

        /// <summary>
        /// The value; null where the status has none.
        /// </summary>
        [CanBeNull]
        public object Value { get; }

        public UAStatusCode StatusCode { get; }

        public override bool Equals(object obj)
        {
            return obj is UAAttributeData other && Equals(other.Value, Value) && other.StatusCode.InternalValue == StatusCode.InternalValue;
        }

        public override int GetHashCode()
        {
            return (Value?.GetHashCode() ?? 0) ^ (int)StatusCode.InternalValue;
        }
    }
}
