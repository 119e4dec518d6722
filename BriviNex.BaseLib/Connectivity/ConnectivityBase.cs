using System;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// A base for connectivity components whose points can be subscribed.
    /// </summary>
    public abstract class ConnectivityBase : Component, IConnectivity, ISubscribePointService, ISupportInitialize
    {
        protected ConnectivityBase()
        {
        }

        protected ConnectivityBase([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // The services of a connectivity are the interfaces that it implements.
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public abstract IDisposable SubscribePoint(object point, object parameters, EventHandler<PointValueChangedEventArgs> handler);

        /// <summary>
        /// Nothing waits for the end of the initialization: points are subscribed only when a
        /// binder goes online.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
