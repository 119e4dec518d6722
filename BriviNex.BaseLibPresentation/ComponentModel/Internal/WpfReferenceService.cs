using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// Tells editors the objects that can be referenced by name: those of a named reference
    /// provider.
    /// </summary>
    public class WpfReferenceService : IReferenceService
    {
        [NotNull] private readonly INamedReferenceProvider _provider;

        public WpfReferenceService([NotNull] INamedReferenceProvider provider)
        {
            _provider = provider;
        }

        /// <returns>The component that names the object.</returns>
        public IComponent GetComponent(object reference)
        {
            return Entries().FirstOrDefault(entry => ReferenceEquals(entry.Value, reference)).Key;
        }

        public string GetName(object reference)
        {
            IComponent component = GetComponent(reference);
            return component == null ? null : PresentationComponentModelUtilities.GetObjectName(component);
        }

        public object GetReference(string name)
        {
            return Entries().FirstOrDefault(entry => PresentationComponentModelUtilities.GetObjectName(entry.Key) == name).Value;
        }

        public object[] GetReferences()
        {
            return Entries().Select(entry => entry.Value).ToArray();
        }

        public object[] GetReferences(Type baseType)
        {
            return GetReferences().Where(baseType.IsInstanceOfType).ToArray();
        }

        /// <returns>Each named component and the object that it stands for.</returns>
        [NotNull]
        private IEnumerable<KeyValuePair<IComponent, object>> Entries()
        {
            return _provider.NamedReferences.OfType<IComponent>().Select(component =>
                new KeyValuePair<IComponent, object>(component, (component as IObjectProxy)?.ProxiedObject ?? component));
        }
    }
}
