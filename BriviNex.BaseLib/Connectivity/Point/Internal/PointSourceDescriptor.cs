using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// Where values come from: a point, and the parameters of subscribing it.
    /// </summary>
    public class PointSourceDescriptor
    {
        /// <param name="parameters">The subscribe parameters; null for the connectivity's defaults.</param>
        public PointSourceDescriptor([NotNull] object point, [CanBeNull] object parameters)
        {
            Point = point;
            Parameters = parameters;
        }

        [NotNull]
        public object Point { get; }

        [CanBeNull]
        public object Parameters { get; }
    }
}
