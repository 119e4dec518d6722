using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// Writes values into the points of a connectivity.
    /// </summary>
    public interface IWritePointService
    {
        /// <summary>
        /// Writes a value into a point.
        /// </summary>
        /// <param name="parameters">How to write, as the connectivity's
        /// <see cref="IPointParametersService.CreateWriteParameters"/> makes them; null for the
        /// connectivity's defaults.</param>
        /// <exception cref="System.Exception">The point can't be written (the connectivity's own
        /// exception, e.g. of its server), or is not a point of the connectivity.</exception>
        void WritePoint([NotNull] object point, [CanBeNull] object parameters, [CanBeNull] object value);
    }
}
