using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.OperationModel
{
    /// <summary>
    /// A node of a server's endpoint to monitor, as a list of such items holds it.
    /// </summary>
    public class UAMonitoredItemArguments
    {
        [CanBeNull]
        public UAEndpointDescriptor EndpointDescriptor { get; set; }

        [CanBeNull]
        public UANodeDescriptor NodeDescriptor { get; set; }

        public override string ToString()
        {
            return $"{EndpointDescriptor} {NodeDescriptor}".Trim();
        }
    }
}
