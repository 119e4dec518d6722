namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
{

/// <summary>
/// Contains design-time type editors for OPC Alarms and Events.
/// </summary>
internal class NamespaceDoc
{
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
