using System;
using BriviNex.BaseLib.Instrumentation;

namespace ConnectivityExplorer
{
    /// <summary>
    /// The events of the Connectivity Explorer that its Event Records page records.
    /// </summary>
    public class ConnectivityExplorerEvents
    {
        /// <summary>
        /// Raised when the user chooses another active connectivity.
        /// </summary>
        public event EventHandler ActiveConnectivityChanged;

        /// <summary>
        /// Raised with each entry of the explorer's log.
        /// </summary>
        public event EventHandler<LogEntryEventArgs> LogEntry;

        internal void OnActiveConnectivityChanged(object sender)
        {
            ActiveConnectivityChanged?.Invoke(sender, EventArgs.Empty);
        }

        internal void OnLogEntry(object sender, LogEntryType entryType, string message)
        {
            LogEntry?.Invoke(sender, new LogEntryEventArgs(entryType, message));
        }
    }
}
