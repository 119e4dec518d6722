using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// An OPC DA value, with its timestamp and quality.
    /// </summary>
    public class DAVtq
    {
        public DAVtq([CanBeNull] object value, DateTime timestamp, [NotNull] DAQuality quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        [CanBeNull]
        public object Value { get; }

        /// <summary>
        /// When the value was taken, in UTC.
        /// </summary>
        public DateTime Timestamp { get; }

        /// <summary>
        /// When the value was taken, in local time.
        /// </summary>
        public DateTime TimestampLocal => Timestamp.ToLocalTime();

        [NotNull]
        public DAQuality Quality { get; }

        public override string ToString()
        {
            return $"{Value} @ {Timestamp:u}, {Quality.StatusChoice}";
        }
    }
}
