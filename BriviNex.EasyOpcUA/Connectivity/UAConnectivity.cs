using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// The connectivity of OPC UA nodes (<see cref="UANodePoint"/>), through an
    /// <see cref="EasyUAClient"/>.
    /// </summary>
    public class UAConnectivity : ConnectivityBase
    {
        /// <summary>
        /// How often a subscribed node is sampled, in milliseconds.
        /// </summary>
        private const int SamplingInterval = 1000;

        [NotNull] private readonly EasyUAClient _client = new EasyUAClient();

        public UAConnectivity()
        {
            _client.DataChangeNotification += (sender, e) =>
                ((EventHandler<PointValueChangedEventArgs>)e.Arguments.State)(this, new PointValueChangedEventArgs(e.AttributeData?.Value, e.Exception));
        }

        public UAConnectivity([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        public override IDisposable SubscribePoint(object point, EventHandler<PointValueChangedEventArgs> handler)
        {
            if (!(point is UANodePoint nodePoint) || nodePoint.EndpointDescriptor == null || nodePoint.NodeDescriptor == null)
                return null;
            int[] handles = _client.SubscribeMultipleMonitoredItems(new[]
            {
                new EasyUAMonitoredItemArguments(handler, nodePoint.EndpointDescriptor, nodePoint.NodeDescriptor, new UAMonitoringParameters(SamplingInterval)),
            });
            return new PointSubscription(() => _client.UnsubscribeMultipleMonitoredItems(handles));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _client.Dispose();
            base.Dispose(disposing);
        }
    }
}
