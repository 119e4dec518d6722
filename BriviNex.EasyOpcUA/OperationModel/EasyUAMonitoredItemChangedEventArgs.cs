using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.OperationModel
{
    /// <summary>
    /// Something changed about a monitored item.
    /// </summary>
    public class EasyUAMonitoredItemChangedEventArgs : EventArgs
    {
        public EasyUAMonitoredItemChangedEventArgs([NotNull] EasyUAMonitoredItemArguments arguments)
        {
            Arguments = arguments;
        }

        /// <summary>
        /// The arguments that the item was subscribed with.
        /// </summary>
        [NotNull]
        public EasyUAMonitoredItemArguments Arguments { get; }
    }
}
