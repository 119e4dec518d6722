using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Forms.Connectivity.Data
{
    /// <summary>
    /// A row of a <see cref="LivePointDataView"/>: the point that it shows, with its subscribe
    /// parameters.
    /// </summary>
    public class PointDataRowDefinition
    {
        public PointDataRowDefinition([NotNull] PointSourceDescriptor sourceDescriptor)
        {
            SourceDescriptor = sourceDescriptor;
        }

        [NotNull]
        public PointSourceDescriptor SourceDescriptor { get; }
    }
}
