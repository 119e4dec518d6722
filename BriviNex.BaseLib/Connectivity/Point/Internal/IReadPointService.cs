using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// Reads the values of the points of a connectivity.
    /// </summary>
    public interface IReadPointService
    {
        /// <summary>
        /// Reads a point.
        /// </summary>
        /// <param name="parameters">How to read, as the connectivity's
        /// <see cref="IPointParametersService.CreateReadParameters"/> makes them; null for the
        /// connectivity's defaults.</param>
        /// <returns>The value of the point.</returns>
        /// <exception cref="System.Exception">The point can't be read (the connectivity's own
        /// exception, e.g. of its server), or is not a point of the connectivity.</exception>
        [CanBeNull]
        object ReadPoint([NotNull] object point, [CanBeNull] object parameters);
    }
}
