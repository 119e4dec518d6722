using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.ComponentModel.Referencing.Internal
{
    /// <summary>
    /// The context of a type converter called for a sited component: the site's container and
    /// services.
    /// </summary>
    public class SiteTypeDescriptorContext : ITypeDescriptorContext
    {
        [CanBeNull] private readonly ISite _site;

        public SiteTypeDescriptorContext([CanBeNull] ISite site)
        {
            _site = site;
        }

        public IContainer Container => _site?.Container;

        public object Instance => _site?.Component;

        public PropertyDescriptor PropertyDescriptor => null;

        public object GetService(Type serviceType)
        {
            return _site?.GetService(serviceType);
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public void OnComponentChanged()
        {
        }
    }
}
