using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// A subscribed item's value changed, or the item failed.
    /// </summary>
    public class EasyDAItemChangedEventArgs : EventArgs
    {
        public EasyDAItemChangedEventArgs([CanBeNull] Exception exception, [CanBeNull] DAVtq vtq)
        {
            Exception = exception;
            Vtq = vtq;
        }

        /// <summary>
        /// Why the item failed, or null where it gives a value.
        /// </summary>
        [CanBeNull]
        public Exception Exception { get; }

        /// <summary>
        /// The new value, or null where the item failed.
        /// </summary>
        [CanBeNull]
        public DAVtq Vtq { get; }
    }
}
