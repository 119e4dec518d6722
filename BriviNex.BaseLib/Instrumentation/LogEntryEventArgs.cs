using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Instrumentation
{
    /// <summary>
    /// A log entry delivered as an event.
    /// </summary>
    public class LogEntryEventArgs : EventArgs
    {
        public LogEntryEventArgs(LogEntryType entryType, [NotNull] string message)
        {
            EntryType = entryType;
            Message = message;
        }

        public LogEntryType EntryType { get; }

        [NotNull]
        public string Message { get; }

        /// <returns>The entry type and the message, e.g. "Warning: Disk almost full".</returns>
        public override string ToString() => EntryType + ": " + Message;
    }
}
