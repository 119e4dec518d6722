using System;
using JetBrains.Annotations;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// Handles the notifications of changed data of monitored items.
    /// </summary>
    public delegate void EasyUADataChangeNotificationEventHandler([CanBeNull] object sender, [NotNull] EasyUADataChangeNotificationEventArgs e);

    /// <summary>
    /// A monitored item's data changed, or the item failed.
    /// </summary>
    public class EasyUADataChangeNotificationEventArgs : EasyUAMonitoredItemChangedEventArgs
    {
        public EasyUADataChangeNotificationEventArgs([NotNull] EasyUAMonitoredItemArguments arguments,
            [CanBeNull] Exception exception, [CanBeNull] UAAttributeData attributeData)
            : base(arguments)
        {
            Exception = exception;
            AttributeData = attributeData;
        }

        /// <summary>
        /// Why the item failed, or null where it gives data.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }

        /// <summary>
        /// The new data, or null where the item failed.
        /// </summary>
        [CanBeNull]
        public UAAttributeData AttributeData { get; }
    }
}
