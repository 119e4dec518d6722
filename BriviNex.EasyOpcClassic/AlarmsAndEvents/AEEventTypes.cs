using System;

namespace BriviNex.EasyOpc.AlarmsAndEvents
{
    /// <summary>
    /// The types of OPC Alarms and Events events, each of which has its categories.
    /// </summary>
    [Flags]
    public enum AEEventTypes
    {
        Simple = 1,
        Tracking = 2,
        Condition = 4,
        All = Simple | Tracking | Condition,
    }
}
