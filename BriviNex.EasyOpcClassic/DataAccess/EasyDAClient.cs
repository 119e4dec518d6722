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
    /// A client of OPC DA servers. It subscribes items, reads each at its update rate and calls
    /// back with the changes of its value, on the synchronization context (e.g. the UI thread) of
    /// the subscribing call.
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
            DAServer server = serverDescriptor.MachineName.Length == 0 ? DAServer.Find(serverDescriptor.ServerClass) : null;
            if (server == null)
                subscription.Deliver(new EasyDAItemChangedEventArgs(
                    new COMException($"No server \"{serverDescriptor.ServerClass}\" answers on \"{serverDescriptor.MachineName}\".", NoConnection), null));
            else
                subscription.Start(server, requestedUpdateRate);
            return subscription.Handle;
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
                        ? new EasyDAItemChangedEventArgs(new COMException($"The server has no item \"{_itemId}\".", result), null)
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
