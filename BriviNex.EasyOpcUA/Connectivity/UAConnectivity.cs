using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// The connectivity of OPC UA nodes (<see cref="UANodePoint"/>), through an
    /// <see cref="EasyUAClient"/>. Its points are browsed as the endpoints of this machine, with
    /// the data nodes of their servers under them.
    /// </summary>
    public partial class UAConnectivity : ConnectivityBase, IBrowsePointService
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

        public IEnumerable<Type> PointTypes => new[] { typeof(UANodePoint) };

        public IEnumerable<object> BrowseNodes(IList<object> nodePath)
        {
            if (nodePath.Count == 0)
                return _client.DiscoverLocalEndpoints();
            return nodePath.Count == 1 ? _client.BrowseDataNodes((UAEndpointDescriptor)nodePath[0]) : Enumerable.Empty<object>();
        }

        public object GetPoint(IList<object> nodePath)
        {
            if (!(nodePath.LastOrDefault() is UANodeDescriptor nodeDescriptor))
                return null;
            return new UANodePoint { EndpointDescriptor = (UAEndpointDescriptor)nodePath[0], NodeDescriptor = nodeDescriptor };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _client.Dispose();
            base.Dispose(disposing);
        }
    }
}
