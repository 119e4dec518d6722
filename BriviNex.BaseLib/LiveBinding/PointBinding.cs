using System;
using System.ComponentModel;
using System.Globalization;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Binds a point of a connectivity to a target: while online, each change of the point puts
    /// the part of its change arguments that <see cref="ArgumentsPath"/> names into the target.
    /// </summary>
    public class PointBinding : BindingBase
    {
        public PointBinding()
        {
        }

        public PointBinding([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The property path in the change arguments, e.g. "Value"; the arguments themselves
        /// where empty.
        /// </summary>
        [DefaultValue("")]
        [NotNull]
        public string ArgumentsPath { get; set; } = "";

        /// <summary>
        /// The point, of a kind that the binder's connectivity handles.
        /// </summary>
        [CanBeNull]
        public object Point { get; set; }

        /// <summary>
        /// The event named for reading the point, where the binding's group names none.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource ReadEventSource { get; } = new EventSource();

        /// <summary>
        /// The event named for writing the point, where the binding's group names none.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource WriteEventSource { get; } = new EventSource();

        /// <summary>
        /// Puts a change of the point into the target; a failure leaves the target as it is.
        /// </summary>
        internal void OnPointValueChanged([CanBeNull] object sender, [NotNull] PointValueChangedEventArgs e)
        {
            if (e.Exception != null)
                return;
            object value = e;
            foreach (string name in ArgumentsPath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                value = value == null ? null : TypeDescriptor.GetProperties(value)[name]?.GetValue(value);
            if (Converter != null)
                value = Converter.Convert(value, null, CultureInfo.CurrentCulture);
            ValueTarget.SetValue(value);
        }
    }
}
