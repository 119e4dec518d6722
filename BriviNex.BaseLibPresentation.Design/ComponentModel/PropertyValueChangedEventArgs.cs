/*
 * Carries a property change with its old and new values on top of PropertyChangedEventArgs. The
 * property name must be non-null and is passed through Check.PassThroughNonNull before it reaches
 * the base constructor.
 */
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// PropertyValueChangedEventArgs
    /// </summary>
    internal class PropertyValueChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertyValueChangedEventArgs([NotNull] string propertyName,
            [CanBeNull] object oldValue, [CanBeNull] object newValue)
            : base(Check.PassThroughNonNull(propertyName, nameof(propertyName)))
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        [CanBeNull]
        public object OldValue { get; }

        [CanBeNull]
        public object NewValue { get; }
    }
}
