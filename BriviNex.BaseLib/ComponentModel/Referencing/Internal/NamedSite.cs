using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.ComponentModel.Referencing.Internal
{
    /// <summary>
    /// A site that only gives its component a name, outside any container.
    /// </summary>
    public class NamedSite : ISite
    {
        public NamedSite([NotNull] IComponent component, [NotNull] string name)
        {
            Component = component;
            Name = name;
        }

        public IComponent Component { get; }

        public IContainer Container => null;

        public bool DesignMode => false;

        public string Name { get; set; }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
