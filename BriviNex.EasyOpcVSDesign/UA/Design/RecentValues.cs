using JetBrains.Annotations;
using BriviNex.BaseLib.Design;

namespace BriviNex.EasyOpc.UA.Design
{
    /// <summary>
    /// Provides recently used values for UA OPC properties.
    /// </summary>
    public static class RecentValues
    {
        /// <summary>
        /// UA Endpoint descriptor. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static UAEndpointDescriptor _endpointDescriptor;

        /// <summary>
        /// UA Endpoint descriptor. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static UAEndpointDescriptor EndpointDescriptor
        {
            get { return _endpointDescriptor; }
            set
            {
                // When removing the descriptor, preserve the host into the keeper...
                if ((value == null) && (_endpointDescriptor != null))
                    HostKeeper = _endpointDescriptor.Host;
                // Stores a new descriptor built from the value, not the caller's instance. Later
                // edits through Host change this stored instance.
                _endpointDescriptor = (value == null) ? null : new UAEndpointDescriptor(value);
            }
        }

        /// <summary>
        /// Host name. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static string Host
        {
            // While a descriptor is set, its host wins and the keeper is not read.
            get { return (_endpointDescriptor != null) ? _endpointDescriptor.Host : HostKeeper; }
            set
            {
                // Null clears both the descriptor and the kept host, so Host reads null
                // afterwards.
                if (value == null)
                {
                    _endpointDescriptor = null;
                    HostKeeper = null;
                    return;
                }
                // A non-null host goes into the current descriptor when there is one, and the
                // keeper stays as it was.
                if (_endpointDescriptor != null)
                {
                    _endpointDescriptor.Host = value;
                    return;
                }
                HostKeeper = value;
            }
        }

        /// <summary>
        /// UA Node descriptor. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static UANodeDescriptor NodeDescriptor
        {
            get { return _nodeDescriptor; }
            // Stores a new descriptor built from the value rather than the caller's instance.
            internal set { _nodeDescriptor = (value == null) ? null : new UANodeDescriptor(value); }
        }

        /// <summary>
        /// Host name. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        private static string HostKeeper
        {
            // The same ComputerName value also backs the DA location keeper, so UA host and DA
            // location share one recent value.
            get { return BaseLib.Design.RecentValues.ComputerName; }
            set { BaseLib.Design.RecentValues.ComputerName = value; }
        }

        /// <summary>
        /// UA Node descriptor. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static UANodeDescriptor _nodeDescriptor;
    }
}
