/*
 * Connects the connectivity framework to a private EasyUAClient that this component owns. Points
 * are browsed as a path of endpoint, then data node, and a path that ends in a node descriptor
 * becomes a UANodePoint. SubscribePoint is the client's only subscriber, and it passes the
 * caller's handler as the item's state. The constructor's notification handler casts that state
 * back and forwards the value, timestamp and status to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib;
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
    [ToolboxItem("BriviNex.BaseLib.Toolbox.ConnectivityBaseToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    public partial class UAConnectivity : ConnectivityBase, IBrowsePointService
    {
        [NotNull] private readonly EasyUAClient _client = new EasyUAClient();

        /// <summary>
        /// A failed item arrives with null data, so the handler gets a null value and status, a
        /// default timestamp, and the exception.
        /// </summary>
        public UAConnectivity()
        {
            // The stand-in servers give no source timestamps, so a value is stamped when it comes.
            _client.DataChangeNotification += (sender, e) =>
                ((EventHandler<PointValueChangedEventArgs>)e.Arguments.State)(this, new PointValueChangedEventArgs(e.AttributeData?.Value,
                    e.AttributeData == null ? default : DateTime.UtcNow, e.AttributeData == null ? null : StatusText(e.AttributeData.StatusCode), e.Exception));
        }

        public UAConnectivity([NotNull] IContainer container)
            : this()
        {
            // The container disposes this component, and with it the client.
            container.Add(this);
        }

        /// <param name="parameters">A <see cref="UAMonitoringParameters"/>; null for its defaults.</param>
        public override IDisposable SubscribePoint(object point, object parameters, EventHandler<PointValueChangedEventArgs> handler)
        {
            // A point without both descriptors gets null, not an exception.
            if (!(point is UANodePoint nodePoint) || nodePoint.EndpointDescriptor == null || nodePoint.NodeDescriptor == null)
                return null;
            // An unknown node still gets a handle and is reported once, through a notification
            // with its exception.
            int[] handles = _client.SubscribeMultipleMonitoredItems(new[]
            {
                new EasyUAMonitoredItemArguments(handler, nodePoint.EndpointDescriptor, nodePoint.NodeDescriptor,
                    (UAMonitoringParameters)parameters ?? new UAMonitoringParameters()),
            });
            // After disposal, pending notifications of the item are dropped.
            return new PointSubscription(() => _client.UnsubscribeMultipleMonitoredItems(handles));
        }

        public IEnumerable<Type> PointTypes => new[] { typeof(UANodePoint) };

        public IEnumerable<object> BrowseNodes(IList<object> nodePath)
        {
            // An empty path lists endpoints, a one-element path lists their data nodes, and data
            // nodes have no children.
            if (nodePath.Count == 0)
                return _client.DiscoverLocalEndpoints();
            return nodePath.Count == 1 ? _client.BrowseDataNodes((UAEndpointDescriptor)nodePath[0]) : Enumerable.Empty<object>();
        }

        public object GetPoint(IList<object> nodePath)
        {
            // A path of [endpoint] gives null; a path of [endpoint, node] gives a point.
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
