using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// A connectivity made of the connectivities that are included in it: each point goes to the
    /// first included connectivity that handles it.
    /// </summary>
    [ProvideProperty("IsIncluded", typeof(IConnectivity))]
    public class CompositeConnectivity : ConnectivityBase, IExtenderProvider
    {
        [NotNull] private readonly List<IConnectivity> _connectivities = new List<IConnectivity>();

        public CompositeConnectivity()
        {
        }

        public CompositeConnectivity([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The included connectivities, in the order of their inclusion.
        /// </summary>
        [NotNull]
        public IList<IConnectivity> Connectivities => _connectivities;

        public bool CanExtend(object extendee)
        {
            return extendee is IConnectivity && extendee != this;
        }

        [DefaultValue(false)]
        public bool GetIsIncluded([NotNull] IConnectivity connectivity)
        {
            return _connectivities.Contains(connectivity);
        }

        public void SetIsIncluded([NotNull] IConnectivity connectivity, bool value)
        {
            if (!value)
                _connectivities.Remove(connectivity);
            else if (!_connectivities.Contains(connectivity))
                _connectivities.Add(connectivity);
        }

        public override IDisposable SubscribePoint(object point, EventHandler<PointValueChangedEventArgs> handler)
        {
            return _connectivities
                .Select(connectivity => connectivity.GetService(typeof(ISubscribePointService)) as ISubscribePointService)
                .Select(service => service?.SubscribePoint(point, handler))
                .FirstOrDefault(subscription => subscription != null);
        }
    }
}
