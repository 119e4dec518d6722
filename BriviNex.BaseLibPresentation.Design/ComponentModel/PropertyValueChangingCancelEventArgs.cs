/*
 * Carries a pending property change with its old and new values, plus a settable Cancel flag.
 * NamedValue.Name reads that flag after invoking its handlers to decide whether to apply a rename.
 * Unlike the changed-event arguments, the property name may be null.
 */
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// PropertyValueChangingCancelEventArgs
    /// </summary>
    internal class PropertyValueChangingCancelEventArgs : PropertyChangingEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertyValueChangingCancelEventArgs([CanBeNull] string propertyName,
            [CanBeNull] object oldValue, [CanBeNull] object newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool Cancel { get; set; }

        [CanBeNull]
        public object OldValue { get; }

        [CanBeNull]
        public object NewValue { get; }
    }
}
