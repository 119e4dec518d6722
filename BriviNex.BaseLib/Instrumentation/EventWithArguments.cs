using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Instrumentation
{
    /// <summary>
    /// One recorded raise of an event: the event and the arguments it was raised with.
    /// </summary>
    public class EventWithArguments
    {
        public EventWithArguments([NotNull] EventInfo eventInfo, [NotNull] object[] arguments)
        {
            EventInfo = eventInfo;
            Arguments = arguments;
        }

        [NotNull]
        public EventInfo EventInfo { get; }

        /// <summary>
        /// The arguments of the raise, one for each parameter of the event's delegate.
        /// </summary>
        [NotNull]
        public object[] Arguments { get; }
    }
}
