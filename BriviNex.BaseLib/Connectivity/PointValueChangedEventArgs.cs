using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// The value of a subscribed point changed, or the point failed.
    /// </summary>
    public class PointValueChangedEventArgs : EventArgs
    {
        public PointValueChangedEventArgs([CanBeNull] object value, DateTime timestamp, [CanBeNull] string status, [CanBeNull] Exception exception)
        {
            Value = value;
            Timestamp = timestamp;
            Status = status;
            Exception = exception;
        }

        /// <summary>
        /// The new value; null where the point failed.
        /// </summary>
        [CanBeNull]
        public object Value { get; }

        /// <summary>
        /// When the value was taken, in UTC; the default where the point failed.
        /// </summary>
        public DateTime Timestamp { get; }

        /// <summary>
        /// The quality or status of the value as text, e.g. "GoodNonspecific"; null where the point
        /// failed.
        /// </summary>
        [CanBeNull]
        public string Status { get; }

        /// <summary>
        /// Why the point failed, or null.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }
    }
}
