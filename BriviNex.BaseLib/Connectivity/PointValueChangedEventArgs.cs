using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// The value of a subscribed point changed, or the point failed.
    /// </summary>
    public class PointValueChangedEventArgs : EventArgs
    {
        public PointValueChangedEventArgs([CanBeNull] object value, [CanBeNull] Exception exception)
        {
            Value = value;
            Exception = exception;
        }

        /// <summary>
        /// The new value; null where the point failed.
        /// </summary>
        [CanBeNull]
        public object Value { get; }

        /// <summary>
        /// Why the point failed, or null.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }
    }
}
