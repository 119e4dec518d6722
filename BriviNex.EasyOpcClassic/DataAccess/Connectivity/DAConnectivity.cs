using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// The connectivity of OPC DA items (<see cref="DAItemPoint"/>), through an
    /// <see cref="EasyDAClient"/>.
    /// </summary>
    public class DAConnectivity : ConnectivityBase
    {
        /// <summary>
        /// How often a subscribed item is read, in milliseconds.
        /// </summary>
        private const int UpdateRate = 1000;

        [NotNull] private readonly EasyDAClient _client = new EasyDAClient();

        public DAConnectivity()
        {
        }

        public DAConnectivity([NotNull] IContainer container)
            : base(container)
        {
        }

        public override IDisposable SubscribePoint(object point, EventHandler<PointValueChangedEventArgs> handler)
        {
            if (!(point is DAItemPoint itemPoint) || itemPoint.ServerDescriptor == null || itemPoint.ItemDescriptor == null)
                return null;
            int handle = _client.SubscribeItem(itemPoint.ServerDescriptor, itemPoint.ItemDescriptor, UpdateRate,
                (sender, e) => handler(this, new PointValueChangedEventArgs(e.Vtq?.Value, e.Exception)));
            return new PointSubscription(() => _client.UnsubscribeItem(handle));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _client.Dispose();
            base.Dispose(disposing);
        }
    }
}
