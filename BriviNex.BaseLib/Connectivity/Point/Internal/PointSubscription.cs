using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// A subscription of a point, which its disposal ends.
    /// </summary>
    public sealed class PointSubscription : IDisposable
    {
        [NotNull] private readonly Action _unsubscribe;

        /// <param name="unsubscribe">Ends the subscription.</param>
        public PointSubscription([NotNull] Action unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe();
        }
    }
}
