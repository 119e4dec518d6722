/*
 * A component site that carries only a name: it reports no component, container or services,
 * resolves no reference, and takes design mode from a shared helper.
 */
using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class ReferenceSite : ISite, INamedReference
    {
        [CanBeNull]
        public IComponent Component => null;

        public IContainer Container => null;

        /// <summary>
        /// Evaluated on each read, since this site has no container to ask.
        /// </summary>
        public bool DesignMode => NameScopeHelper.IsDesignMode();

        [CanBeNull]
        public string Name { get; set; }

        public ReferenceSite([NotNull] string name)
        {
            Name = name;
        }

        [CanBeNull]
        public object GetService([NotNull] Type serviceType)
        {
            return null;
        }

        public object GetCurrentReference()
        {
            return null;
        }

        public string GetReferenceName()
        {
            // Name has a public setter and may be null, so null becomes an empty string.
            return Name ?? "";
        }
    }
}
