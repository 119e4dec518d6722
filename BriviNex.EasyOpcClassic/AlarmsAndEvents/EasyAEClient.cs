using System.ComponentModel;

namespace BriviNex.EasyOpc.AlarmsAndEvents
{
    /// <summary>
    /// A client of OPC Alarms and Events servers. Only its type is used so far (a favourite of the
    /// object testbed).
    /// </summary>
    public class EasyAEClient : Component
    {
    }
}
