using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using JetBrains.Annotations;
using BriviNex.Stubs.DAServers;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// A client of OPC DA servers. It reads and writes items; it subscribes items, reads each at
    /// its update rate and calls back with the changes of its value, on the synchronization context
    /// (e.g. the UI thread) of the subscribing call.
    /// </summary>
    public class EasyDAClient : Component
    {
        /// <summary>
        /// CONNECT_E_NOCONNECTION: no server of that class answers on that machine.
        /// </summary>
        private const int NoConnection = unchecked((int)0x80040200);

        [NotNull] private readonly Dictionary<int, Subscription> _subscriptions = new Dictionary<int, Subscription>();
        private int _lastHandle;

        /// <summary>
        /// Subscribes an item. The callback gets its first value, each change of it, or once the
        /// error of an item that fails.
        /// </summary>
        /// <param name="requestedUpdateRate">How often the item is read, in milliseconds.</param>
        /// <returns>The handle of the subscription.</returns>
        public int SubscribeItem([NotNull] ServerDescriptor serverDescriptor, [NotNull] DAItemDescriptor itemDescriptor,
            int requestedUpdateRate, [NotNull] EventHandler<EasyDAItemChangedEventArgs> callback)
        {
            var subscription = new Subscription(this, itemDescriptor.ItemId, callback, SynchronizationContext.Current);
            lock (_subscriptions)
                _subscriptions.Add(subscription.Handle = ++_lastHandle, subscription);
            try
            {
                subscription.Start(FindServer(serverDescriptor), requestedUpdateRate);
            }
            catch (COMException exception)
            {
                subscription.Deliver(new EasyDAItemChangedEventArgs(exception, null));
            }
            return subscription.Handle;
        }

        /// <summary>
        /// Reads an item.
        /// </summary>
        /// <param name="valueAge">How old, in milliseconds, a value from the server's cache may be;
        /// 0 reads the device.</param>
        /// <exception cref="COMException">The server does not answer, or has no such item.</exception>
        [NotNull]
        public DAVtq ReadItem([NotNull] ServerDescriptor serverDescriptor, [NotNull] DAItemDescriptor itemDescriptor, int valueAge)
        {
            // The stand-in servers read their simulated devices each time, so any age is met.
            int result = FindServer(serverDescriptor).Read(itemDescriptor.ItemId, out object value, out int quality, out DateTime timestamp);
            if (result != 0)
                throw ItemError(itemDescriptor.ItemId, result);
            return new DAVtq(value, timestamp, new DAQuality(quality));
        }

        /// <summary>
        /// Writes a value into an item.
        /// </summary>
        /// <exception cref="COMException">The server does not answer, has no such item, or does
        /// not let it be written.</exception>
        public void WriteItemValue([NotNull] ServerDescriptor serverDescriptor, [NotNull] DAItemDescriptor itemDescriptor, [CanBeNull] object value)
        {
            int result = FindServer(serverDescriptor).Write(itemDescriptor.ItemId, value);
            if (result != 0)
                throw ItemError(itemDescriptor.ItemId, result);
        }

        /// <summary>
        /// The servers of this machine.
        /// </summary>
        [NotNull]
        public ServerDescriptor[] BrowseServers()
        {
            return DAServer.ProgIds.Select(progId => new ServerDescriptor("opcda:" + progId)).ToArray();
        }

        /// <summary>
        /// The branches, then the items, under a branch of a server's address space.
        /// </summary>
        /// <param name="parentItemId">The branch; empty for the root.</param>
        /// <exception cref="COMException">The server does not answer, or has no such branch.</exception>
        [NotNull]
        public DANodeElement[] BrowseNodes([NotNull] ServerDescriptor serverDescriptor, [NotNull] string parentItemId)
        {
            int result = FindServer(serverDescriptor).Browse(parentItemId, out string[] branchIds, out string[] leafIds);
            if (result != 0)
                throw new COMException($"The server has no branch \"{parentItemId}\".", result);
            string NameOf(string itemId) => itemId.Substring(parentItemId.Length == 0 ? 0 : parentItemId.Length + 1);
            return branchIds.Select(itemId => new DANodeElement(NameOf(itemId), itemId, true))
                .Concat(leafIds.Select(itemId => new DANodeElement(NameOf(itemId), itemId, false))).ToArray();
        }

        /// <summary>
        /// The properties of an item, with their values as they are now.
        /// </summary>
        /// <exception cref="COMException">The server does not answer, or has no such item.</exception>
        [NotNull]
        public DAPropertyElement[] BrowseProperties([NotNull] ServerDescriptor serverDescriptor, [NotNull] DANodeDescriptor nodeDescriptor)
        {
            int result = FindServer(serverDescriptor).GetItemProperties(nodeDescriptor.ItemId, out int[] propertyIds, out string[] descriptions, out object[] values);
            if (result != 0)
                throw ItemError(nodeDescriptor.ItemId, result);
            return propertyIds.Select((propertyId, i) => new DAPropertyElement(new DAPropertyId(propertyId), descriptions[i], values[i])).ToArray();
        }

        /// <summary>
        /// Unsubscribes an item; its callback is not called after this.
        /// </summary>
        public void UnsubscribeItem(int handle)
        {
            Subscription subscription;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(handle, out subscription))
                    return;
                _subscriptions.Remove(handle);
            }
            subscription.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                int[] handles;
                lock (_subscriptions)
                    handles = _subscriptions.Keys.ToArray();
                foreach (int handle in handles)
                    UnsubscribeItem(handle);
            }
            base.Dispose(disposing);
        }

        /// <exception cref="COMException">No server of that class answers on that machine.</exception>
        [NotNull]
        private static DAServer FindServer([NotNull] ServerDescriptor serverDescriptor)
        {
            DAServer server = serverDescriptor.IsLocal ? DAServer.Find(serverDescriptor.ServerClass) : null;
            return server ?? throw new COMException(
                $"No server \"{serverDescriptor.ServerClass}\" answers on {(serverDescriptor.Location.Length == 0 ? "this machine" : "\"" + serverDescriptor.Location + "\"")}.", NoConnection);
        }

        [NotNull]
        private static COMException ItemError([NotNull] string itemId, int result)
        {
            return new COMException(result == DAServer.BadRights
                ? $"The item \"{itemId}\" can't be written." : $"The server has no item \"{itemId}\".", result);
        }

        private bool IsSubscribed(int handle)
        {
            lock (_subscriptions)
                return _subscriptions.ContainsKey(handle);
        }

        private sealed class Subscription
        {
            [NotNull] private readonly EasyDAClient _client;
            [NotNull] private readonly string _itemId;
            [NotNull] private readonly EventHandler<EasyDAItemChangedEventArgs> _callback;
            [CanBeNull] private readonly SynchronizationContext _synchronizationContext;
            [CanBeNull] private Timer _timer;
            [CanBeNull] private object _lastValue;
            private int _lastResult = 1;

            public Subscription([NotNull] EasyDAClient client, [NotNull] string itemId,
                [NotNull] EventHandler<EasyDAItemChangedEventArgs> callback, [CanBeNull] SynchronizationContext synchronizationContext)
            {
                _client = client;
                _itemId = itemId;
                _callback = callback;
                _synchronizationContext = synchronizationContext;
            }

            public int Handle { get; set; }

            public void Start([NotNull] DAServer server, int updateRate)
            {
                _timer = new Timer(state => Read(server), null, 0, updateRate);
            }

            public void Stop()
            {
                _timer?.Dispose();
            }

            /// <summary>
            /// Reads the item, and delivers its value or its error where it changed.
            /// </summary>
            private void Read([NotNull] DAServer server)
            {
                lock (this)
                {
                    int result = server.Read(_itemId, out object value, out int quality, out DateTime timestamp);
                    if (result == _lastResult && Equals(value, _lastValue))
                        return;
                    _lastResult = result;
                    _lastValue = value;
                    Deliver(result != 0
                        ? new EasyDAItemChangedEventArgs(ItemError(_itemId, result), null)
                        : new EasyDAItemChangedEventArgs(null, new DAVtq(value, timestamp, new DAQuality(quality))));
                }
            }

            public void Deliver([NotNull] EasyDAItemChangedEventArgs e)
            {
                SendOrPostCallback call = state =>
                {
                    // A subscription ended meanwhile is not called back any more.
                    if (_client.IsSubscribed(Handle))
                        _callback(_client, e);
                };
                if (_synchronizationContext == null)
                    call(null);
                else
                    _synchronizationContext.Post(call, null);
            }
        }
    }
}
