using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Forms.Connectivity.Data
{
    /// <summary>
    /// Asks the handler for the parameters of an operation (e.g. reading) on a row's point.
    /// </summary>
    public class ParametersNeededEventArgs : EventArgs
    {
        public ParametersNeededEventArgs([NotNull] PointSourceDescriptor pointSourceDescriptor)
        {
            PointSourceDescriptor = pointSourceDescriptor;
        }

        [NotNull]
        public PointSourceDescriptor PointSourceDescriptor { get; }

        /// <summary>
        /// The parameters that the handler gives; null (the connectivity's defaults) where it gives none.
        /// </summary>
        [CanBeNull]
        public object Parameters { get; set; }
    }
}
