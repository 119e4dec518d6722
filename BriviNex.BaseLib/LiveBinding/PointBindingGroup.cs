using System.ComponentModel;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A group of point bindings that are read or written together, e.g. on a button's click,
    /// named by its event sources.
    /// </summary>
    public class PointBindingGroup : AbstractBindingGroup
    {
        public PointBindingGroup()
        {
        }

        protected PointBindingGroup([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The event on which the bindings of the group read their points.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource ReadEventSource { get; } = new EventSource();

        /// <summary>
        /// The event on which the bindings of the group write their points.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource WriteEventSource { get; } = new EventSource();

        /// <summary>
        /// A group, not sited, that names the same events.
        /// </summary>
        public override object Clone()
        {
            var clone = new PointBindingGroup();
            ReadEventSource.CopyTo(clone.ReadEventSource);
            WriteEventSource.CopyTo(clone.WriteEventSource);
            return clone;
        }
    }
}
