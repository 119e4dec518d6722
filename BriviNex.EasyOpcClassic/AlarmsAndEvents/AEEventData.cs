using System;

namespace BriviNex.EasyOpc.AlarmsAndEvents
{
    /// <summary>
    /// The data of an OPC Alarms and Events notification: when the event occurred and when its
    /// condition became active.
    /// </summary>
    public class AEEventData
    {
        public AEEventData(DateTime time, DateTime activeTime)
        {
            Time = time;
            ActiveTime = activeTime;
        }

        /// <summary>
        /// When the event occurred, in UTC.
        /// </summary>
        public DateTime Time { get; }

        public DateTime TimeLocal => Time.ToLocalTime();

        /// <summary>
        /// When the condition became active, in UTC.
        /// </summary>
        public DateTime ActiveTime { get; }

        public DateTime ActiveTimeLocal => ActiveTime.ToLocalTime();
    }
}
