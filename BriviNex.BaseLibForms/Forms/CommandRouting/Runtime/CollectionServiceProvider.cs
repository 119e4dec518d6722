/*
 * Answers a service request by asking the added providers in the order they were added and
 * returning the first non-null service; null when none gives one or none was added.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting.Runtime
{
    /// <summary>
    /// A chain of service providers: the first that gives a service wins.
    /// </summary>
    public class CollectionServiceProvider : IServiceProvider
    {
        /// <summary>
        /// Earlier providers shadow later ones for the same type; duplicates are kept.
        /// </summary>
        [NotNull] private readonly List<IServiceProvider> _serviceProviders = new List<IServiceProvider>();

        public void Add([NotNull] IServiceProvider serviceProvider)
        {
            _serviceProviders.Add(serviceProvider);
        }

        public object GetService(Type serviceType)
        {
            foreach (IServiceProvider serviceProvider in _serviceProviders)
            {
                object service = serviceProvider.GetService(serviceType);
                if (service != null)
                    return service;
            }
            return null;
        }
    }
}
