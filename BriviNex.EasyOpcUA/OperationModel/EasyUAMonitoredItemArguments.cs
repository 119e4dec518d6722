using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.OperationModel
{
    /// <summary>
    /// What to monitor: a node of a server's endpoint, how, and a state that comes back with each
    /// notification.
    /// </summary>
    public class EasyUAMonitoredItemArguments
    {
        public EasyUAMonitoredItemArguments([CanBeNull] object state, [NotNull] UAEndpointDescriptor endpointDescriptor,
            [NotNull] UANodeDescriptor nodeDescriptor, [NotNull] UAMonitoringParameters monitoringParameters)
        {
            State = state;
            EndpointDescriptor = endpointDescriptor;
            NodeDescriptor = nodeDescriptor;
            MonitoringParameters = monitoringParameters;
        }

        /// <summary>
        /// Anything the caller wants back with each notification of the item.
        /// </summary>
        [CanBeNull]
        public object State { get; set; }

        [NotNull]
        public UAEndpointDescriptor EndpointDescriptor { get; }

        [NotNull]
        public UANodeDescriptor NodeDescriptor { get; }

        [NotNull]
        public UAMonitoringParameters MonitoringParameters { get; }
    }
}
