/*
 * Offers OPC DA items as points through one EasyDAClient that the component owns and disposes. A
 * node path starts with a ServerDescriptor, followed by DANodeElement branches; GetPoint turns a
 * path that ends in an item into a DAItemPoint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Navigation;
using BriviNex.EasyOpc.DataAccess.OperationModel;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// The connectivity of OPC DA items (<see cref="DAItemPoint"/>), through an
    /// <see cref="EasyDAClient"/>. Its points are browsed as the servers of this machine, with their
    /// branches and items under them.
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.ConnectivityBaseToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    public partial class DAConnectivity : ConnectivityBase, IBrowsePointService
    {
        [NotNull] private readonly EasyDAClient _client = new EasyDAClient();

        public DAConnectivity()
        {
        }

        public DAConnectivity([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <param name="parameters">A <see cref="DASubscribeParameters"/>; null for its defaults.</param>
        public override IDisposable SubscribePoint(object point, object parameters, EventHandler<PointValueChangedEventArgs> handler)
        {
            // A point without a server or an item is not subscribed, and null is returned instead
            // of a subscription.
            if (!(point is DAItemPoint itemPoint) || itemPoint.ServerDescriptor == null || itemPoint.ItemDescriptor == null)
                return null;
            // Null parameters fall back to the defaults of a new DASubscribeParameters.
            int updateRate = ((DASubscribeParameters)parameters ?? new DASubscribeParameters()).UpdateRate;
            // A change without a Vtq, e.g. one that carries only an Exception, is passed on with a
            // null value, the default timestamp and a null status.
            int handle = _client.SubscribeItem(itemPoint.ServerDescriptor, itemPoint.ItemDescriptor, updateRate,
                (sender, e) => handler(this, new PointValueChangedEventArgs(e.Vtq?.Value, e.Vtq?.Timestamp ?? default,
                    e.Vtq?.Quality.StatusChoice.ToString(), e.Exception)));
            // Disposing the returned object unsubscribes the item by its handle.
            return new PointSubscription(() => _client.UnsubscribeItem(handle));
        }

        public IEnumerable<Type> PointTypes => new[] { typeof(DAItemPoint) };

        public IEnumerable<object> BrowseNodes(IList<object> nodePath)
        {
            if (nodePath.Count == 0)
                return _client.BrowseServers();
            // The nodes keep their server and parent, so that each alone tells where it is.
            var serverDescriptor = (ServerDescriptor)nodePath[0];
            // With only the server in the path, browsing starts at the server's root, which the
            // client is given as an empty item id.
            var parent = nodePath.Count == 1 ? null : (DANodeElement)nodePath.Last();
            return _client.BrowseNodes(serverDescriptor, parent?.ItemId ?? "")
                .Select(element => new DANodeElement(element.Name, element.ItemId, element.IsBranch, serverDescriptor, parent)).ToArray();
        }

        public object GetPoint(IList<object> nodePath)
        {
            // An empty path, a path of only a server, and a branch give no point.
            if (!(nodePath.LastOrDefault() is DANodeElement nodeElement) || nodeElement.IsBranch)
                return null;
            // The browse path holds the names of the nodes after the server, e.g. [server, Plant,
            // Tank1] gives Plant and Tank1, with Tank1's item id.
            return new DAItemPoint
            {
                ServerDescriptor = (ServerDescriptor)nodePath[0],
                ItemDescriptor = new DAItemDescriptor(nodeElement.ItemId,
                    new BrowsePath(nodePath.Skip(1).Cast<DANodeElement>().Select(element => element.Name).ToArray())),
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _client.Dispose();
            base.Dispose(disposing);
        }
    }
}
