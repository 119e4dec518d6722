using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Licensing
{
    /// <summary>
    /// Sites a component only to hand its licence check a <see cref="LicensingContext"/>, the one
    /// service that the site gives.
    /// </summary>
    public class LicensingSite : ISite
    {
        [NotNull] private readonly LicensingContext _licensingContext;

        public LicensingSite([NotNull] IComponent component, [NotNull] LicensingContext licensingContext)
        {
            Component = component;
            _licensingContext = licensingContext;
        }

        public IComponent Component { get; }

        /// <summary>
        /// Null: the component is in no container.
        /// </summary>
        public IContainer Container => null;

        public bool DesignMode => false;

        public string Name { get; set; }

        /// <returns>The licensing context for its own type; null for any other.</returns>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(LicensingContext) ? _licensingContext : null;
        }
    }
}
