using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// Subscribes the points of a connectivity, so that their values come as they change.
    /// </summary>
    public interface ISubscribePointService
    {
        /// <summary>
        /// Subscribes a point. The handler is called with the first value and with each change,
        /// on the synchronization context of the call, until the result is disposed.
        /// </summary>
        /// <param name="parameters">How to subscribe, as the connectivity's
        /// <see cref="IPointParametersService.CreateSubscribeParameters"/> makes them; null for the
        /// connectivity's defaults.</param>
        /// <returns>The subscription, or null where the connectivity does not handle the point.</returns>
        [CanBeNull]
        IDisposable SubscribePoint([NotNull] object point, [CanBeNull] object parameters, [NotNull] EventHandler<PointValueChangedEventArgs> handler);
    }
}
