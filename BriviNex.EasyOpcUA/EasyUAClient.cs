using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using BriviNex.EasyOpc.UA.Engine;
using BriviNex.EasyOpc.UA.OperationModel;
using BriviNex.Stubs.UAServers;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// A client of OPC UA servers. It reads and writes node values; it subscribes monitored
    /// items, samples each at its sampling interval and notifies the changes of its data through
    /// <see cref="DataChangeNotification"/>, on the synchronization context (e.g. the UI thread) of
    /// the last subscribing call.
    /// </summary>
    /// <remarks>
    /// An application setting "UAEndpointRedirect:URL" points the endpoint URL at the endpoint
    /// that its value names, e.g. at a server of this machine.
    /// </remarks>
    public class EasyUAClient : Component
    {
        /// <summary>
        /// The prefix of the application settings that point an endpoint at another.
        /// </summary>
        public const string EndpointRedirectSettingPrefix = "UAEndpointRedirect:";

        private const uint BadCommunicationError = 0x80050000;

        [NotNull] private readonly object _lock = new object();
        [NotNull] private readonly Dictionary<int, MonitoredItem> _items = new Dictionary<int, MonitoredItem>();
        [NotNull] private readonly Dictionary<int, Timer> _samplingTimers = new Dictionary<int, Timer>();
        [CanBeNull] private SynchronizationContext _synchronizationContext;
        private int _lastHandle;

        /// <summary>
        /// The parameters of this client's engine.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UAClientParameters IsolatedParameters { get; } = new UAClientParameters();

        /// <summary>
        /// Raised for the first data of each monitored item, for each change of it, and once for
        /// an item that fails (its server can't be reached, or it lacks the node).
        /// </summary>
        public event EasyUADataChangeNotificationEventHandler DataChangeNotification;

        /// <summary>
        /// Subscribes monitored items.
        /// </summary>
        /// <returns>A handle for each item.</returns>
        [NotNull]
        public int[] SubscribeMultipleMonitoredItems([NotNull] EasyUAMonitoredItemArguments[] argumentsArray)
        {
            var failures = new List<(MonitoredItem Item, EasyUADataChangeNotificationEventArgs EventArgs)>();
            var handles = new int[argumentsArray.Length];
            lock (_lock)
            {
                _synchronizationContext = SynchronizationContext.Current;
                for (var i = 0; i < argumentsArray.Length; i++)
                {
                    EasyUAMonitoredItemArguments arguments = argumentsArray[i];
                    var item = new MonitoredItem(++_lastHandle, arguments);
                    handles[i] = item.Handle;
                    _items.Add(item.Handle, item);

                    try
                    {
                        item.Server = FindNode(arguments.EndpointDescriptor, arguments.NodeDescriptor, out int namespaceIndex);
                        item.NamespaceIndex = namespaceIndex;
                    }
                    catch (UAException exception)
                    {
                        failures.Add((item, new EasyUADataChangeNotificationEventArgs(arguments, exception, null)));
                        continue;
                    }
                    int interval = arguments.MonitoringParameters.SamplingInterval;
                    if (!_samplingTimers.ContainsKey(interval))
                        _samplingTimers.Add(interval, new Timer(state => Sample((int)state), interval, 0, interval));
                }
            }
            Deliver(failures);
            return handles;
        }

        /// <summary>
        /// Unsubscribes monitored items; no notification of them is raised after this.
        /// </summary>
        /// <param name="handles">The handles that subscribing gave.</param>
        public void UnsubscribeMultipleMonitoredItems([NotNull] int[] handles)
        {
            lock (_lock)
            {
                foreach (int handle in handles)
                    _items.Remove(handle);
            }
        }

        /// <summary>
        /// Reads the value of a node.
        /// </summary>
        /// <param name="maximumAge">How old, in milliseconds, a value from the server's cache may
        /// be; 0 reads the device.</param>
        /// <returns>The value with its status, which may be bad (e.g. no value yet).</returns>
        /// <exception cref="UAException">No server answers at the endpoint, or it lacks the node.</exception>
        [NotNull]
        public UAAttributeData Read([NotNull] UAEndpointDescriptor endpointDescriptor, [NotNull] UANodeDescriptor nodeDescriptor, int maximumAge)
        {
            // The stand-in servers read their simulated devices each time, so any age is met.
            UAServer server = FindNode(endpointDescriptor, nodeDescriptor, out int namespaceIndex);
            uint statusCode = server.Read(namespaceIndex, nodeDescriptor.Identifier, out object value);
            return new UAAttributeData(value, new UAStatusCode(statusCode));
        }

        /// <summary>
        /// Writes the value of a node.
        /// </summary>
        /// <exception cref="UAException">No server answers at the endpoint, it lacks the node, or
        /// the node can't be written.</exception>
        public void WriteValue([NotNull] UAEndpointDescriptor endpointDescriptor, [NotNull] UANodeDescriptor nodeDescriptor, [CanBeNull] object value)
        {
            UAServer server = FindNode(endpointDescriptor, nodeDescriptor, out int namespaceIndex);
            uint statusCode = server.Write(namespaceIndex, nodeDescriptor.Identifier, value);
            if (statusCode != UAServer.Good)
                throw new UAException($"The node \"{nodeDescriptor}\" can't be written.", new UAStatusCode(statusCode));
        }

        /// <summary>
        /// The endpoints of the servers that the discovery of this machine knows.
        /// </summary>
        [NotNull]
        public UAEndpointDescriptor[] DiscoverLocalEndpoints()
        {
            return UAServer.EndpointUrls.Select(url => new UAEndpointDescriptor(url)).ToArray();
        }

        /// <summary>
        /// The endpoints that the discovery server of a host knows. The stand-in servers are on
        /// this machine, whose discovery server answers as localhost, 127.0.0.1 or the machine's name.
        /// </summary>
        /// <exception cref="UAException">No discovery server answers on the host.</exception>
        [NotNull]
        public UAEndpointDescriptor[] DiscoverEndpoints([NotNull] string discoveryHost)
        {
            if (!new[] { "localhost", "127.0.0.1", Environment.MachineName }.Contains(discoveryHost, StringComparer.OrdinalIgnoreCase))
                throw new UAException($"No discovery server answers on the host \"{discoveryHost}\".", new UAStatusCode(BadCommunicationError));
            return DiscoverLocalEndpoints();
        }

        /// <summary>
        /// The data nodes of a server's address space.
        /// </summary>
        /// <exception cref="UAException">No server answers at the endpoint.</exception>
        [NotNull]
        public UANodeDescriptor[] BrowseDataNodes([NotNull] UAEndpointDescriptor endpointDescriptor)
        {
            UAServer server = FindServer(endpointDescriptor.UrlString)
                ?? throw new UAException($"No server answers at the endpoint \"{endpointDescriptor}\".", new UAStatusCode(BadCommunicationError));
            return server.NodeIds.Select(nodeId => new UANodeDescriptor(nodeId)).ToArray();
        }

        /// <summary>
        /// Unsubscribes all monitored items; no notification of them is raised after this.
        /// </summary>
        public void UnsubscribeAllMonitoredItems()
        {
            lock (_lock)
            {
                _items.Clear();
                foreach (Timer timer in _samplingTimers.Values)
                    timer.Dispose();
                _samplingTimers.Clear();
            }
        }

        /// <summary>
        /// The server at an endpoint, or at the endpoint that a setting points it at.
        /// </summary>
        [CanBeNull]
        private static UAServer FindServer([NotNull] string url)
        {
            return UAServer.Find(ConfigurationManager.AppSettings[EndpointRedirectSettingPrefix + url] ?? url);
        }

        /// <summary>
        /// The server of a node, and the index of the node's namespace there.
        /// </summary>
        /// <exception cref="UAException">No server answers at the endpoint, or it lacks the node.</exception>
        [NotNull]
        private static UAServer FindNode([NotNull] UAEndpointDescriptor endpointDescriptor, [NotNull] UANodeDescriptor node, out int namespaceIndex)
        {
            string url = endpointDescriptor.UrlString;
            UAServer server = FindServer(url)
                ?? throw new UAException($"No server answers at the endpoint \"{url}\".", new UAStatusCode(BadCommunicationError));
            namespaceIndex = node.NamespaceUriString == null ? node.NamespaceIndex : server.GetNamespaceIndex(node.NamespaceUriString);
            if (namespaceIndex < 0 || server.Read(namespaceIndex, node.Identifier, out _) == UAServer.BadNodeIdUnknown)
                throw new UAException($"The server at \"{url}\" has no node \"{node}\".", new UAStatusCode(UAServer.BadNodeIdUnknown));
            return server;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                UnsubscribeAllMonitoredItems();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the items of one sampling interval and notifies those whose data changed.
        /// </summary>
        private void Sample(int interval)
        {
            MonitoredItem[] items;
            lock (_lock)
                items = _items.Values.Where(item => item.Server != null && item.Arguments.MonitoringParameters.SamplingInterval == interval).ToArray();
            var changes = new List<(MonitoredItem Item, EasyUADataChangeNotificationEventArgs EventArgs)>();
            foreach (MonitoredItem item in items)
            {
                lock (item)
                {
                    uint statusCode = item.Server.Read(item.NamespaceIndex, item.Arguments.NodeDescriptor.Identifier, out object value);
                    var attributeData = new UAAttributeData(value, new UAStatusCode(statusCode));
                    if (attributeData.Equals(item.LastAttributeData))
                        continue;
                    item.LastAttributeData = attributeData;
                    changes.Add((item, new EasyUADataChangeNotificationEventArgs(item.Arguments, null, attributeData)));
                }
            }
            Deliver(changes);
        }

        private void Deliver([NotNull] List<(MonitoredItem Item, EasyUADataChangeNotificationEventArgs EventArgs)> notifications)
        {
            if (notifications.Count == 0)
                return;
            SynchronizationContext context = _synchronizationContext;
            if (context == null)
                Raise(notifications);
            else
                context.Post(state => Raise(notifications), null);
        }

        private void Raise([NotNull] List<(MonitoredItem Item, EasyUADataChangeNotificationEventArgs EventArgs)> notifications)
        {
            foreach ((MonitoredItem item, EasyUADataChangeNotificationEventArgs eventArgs) in notifications)
            {
                lock (_lock)
                {
                    // An item unsubscribed meanwhile is not notified any more.
                    if (!_items.ContainsKey(item.Handle))
                        continue;
                }
                DataChangeNotification?.Invoke(this, eventArgs);
            }
        }

        private sealed class MonitoredItem
        {
            public MonitoredItem(int handle, [NotNull] EasyUAMonitoredItemArguments arguments)
            {
                Handle = handle;
                Arguments = arguments;
            }

            public int Handle { get; }

            [NotNull]
            public EasyUAMonitoredItemArguments Arguments { get; }

            /// <summary>
            /// The server of the item; null where the item failed.
            /// </summary>
            [CanBeNull]
            public UAServer Server { get; set; }

            public int NamespaceIndex { get; set; }

            [CanBeNull]
            public UAAttributeData LastAttributeData { get; set; }
        }
    }
}
