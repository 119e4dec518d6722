using JetBrains.Annotations;
using BriviNex.BaseLib.Design;

namespace BriviNex.EasyOpc.Design
{
    /// <summary>
    /// Provides recently used values for OPC properties.
    /// </summary>
    public static class RecentValues
    {
        /// <summary>
        /// Host name. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static string Location
        {
            // While a descriptor is set, its location wins and the keeper is not read.
            get { return (_serverDescriptor != null) ? _serverDescriptor.Location : LocationKeeper; }
            set
            {
                // Null drops the whole descriptor, not just its location, so ObjectId and
                // ServerClass lose their descriptor values too.
                if (value == null)
                {
                    _serverDescriptor = null;
                    LocationKeeper = null;
                    return;
                }
                if (_serverDescriptor != null)
                {
                    _serverDescriptor.Location = value;
                    return;
                }
                LocationKeeper = value;
            }
        }

        /// <summary>
        /// Object ID. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static string ObjectId
        {
            // Clearing the descriptor moves its ObjectId into _objectId.
            get { return (_serverDescriptor != null) ? _serverDescriptor.ObjectId : _objectId; }
            set
            {
                // As with Location, a null value drops the whole descriptor.
                if (value == null)
                {
                    _serverDescriptor = null;
                    _objectId = null;
                    return;
                }
                if (_serverDescriptor != null)
                {
                    _serverDescriptor.ObjectId = value;
                    return;
                }
                _objectId = value;
            }
        }

        /// <summary>
        /// Server class name. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static string ServerClass
        {
            get { return (_serverDescriptor != null) ? _serverDescriptor.ServerClass : _serverClass; }
            set
            {
                if (value == null)
                {
                    _serverDescriptor = null;
                    _serverClass = null;
                    return;
                }
                if (_serverDescriptor != null)
                {
                    _serverDescriptor.ServerClass = value;
                    return;
                }
                _serverClass = value;
            }
        }

        /// <summary>
        /// Local server descriptor. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        public static ServerDescriptor ServerDescriptor
        {
            get { return _serverDescriptor; }
            set
            {
                // When removing the descriptor, preserve to the keepers...
                if ((value == null) && (_serverDescriptor != null))
                {
                    LocationKeeper = _serverDescriptor.Location;
                    _objectId = _serverDescriptor.ObjectId;
                    _serverClass = _serverDescriptor.ServerClass;
                }
                // Stores a new descriptor built from the value rather than the caller's instance.
                _serverDescriptor = (value == null) ? null : new ServerDescriptor(value);
            }
        }

        /// <summary>
        /// Computer name. Defaults to null when not set.
        /// </summary>
        [CanBeNull]
        private static string LocationKeeper
        {
            // The same ComputerName value also backs the UA host keeper, so DA location and UA
            // host share one recent value.
            get { return BaseLib.Design.RecentValues.ComputerName; }
            set { BaseLib.Design.RecentValues.ComputerName = value; }
        }

        /// <summary>
        /// Object ID. Defaults to null.
        /// </summary>
        [CanBeNull]
        private static string _objectId;

        /// <summary>
        /// Server class name. Defaults to null.
        /// </summary>
        [CanBeNull]
        private static string _serverClass;

        /// <summary>
        /// Local server descriptor. Defaults to null.
        /// </summary>
        [CanBeNull]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static ServerDescriptor _serverDescriptor;
    }
}
