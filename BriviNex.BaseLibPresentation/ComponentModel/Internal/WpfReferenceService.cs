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
        private readonly bool _returnNamedReferenceForAll;
        private readonly bool _returnNamedReferenceForFrameworkElements;

        public WpfReferenceService([NotNull] INamedReferenceProvider provider)
        {
            _provider = provider;
        }

        /// <param name="returnNamedReferenceForAll">Whether the references given out are the named
        /// references rather than the objects that they name.</param>
        /// <param name="returnNamedReferenceForFrameworkElements">The same for the objects that are
        /// XAML elements only.</param>
        public WpfReferenceService([NotNull] WpfNamedReferenceProvider provider, bool returnNamedReferenceForAll,
            bool returnNamedReferenceForFrameworkElements)
            : this(provider)
        {
            _returnNamedReferenceForAll = returnNamedReferenceForAll;
            _returnNamedReferenceForFrameworkElements = returnNamedReferenceForFrameworkElements;
        }

        /// <returns>The component that names the object.</returns>
        public IComponent GetComponent(object reference)
        {
            return Entries().FirstOrDefault(entry => ReferenceEquals(entry.Value, reference)).Key;
        }

        /// <returns>The name of the component that names the object; a named reference's own name.</returns>
        public string GetName(object reference)
        {
            if (reference is INamedReference namedReference)
                return namedReference.GetReferenceName();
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

        /// <returns>The references whose objects are of the type.</returns>
        public object[] GetReferences(Type baseType)
        {
            return Entries().Where(entry => baseType.IsInstanceOfType(Named(entry.Key) ?? entry.Value))
                .Select(entry => entry.Value).ToArray();
        }

        /// <returns>Each named component and the object that it stands for.</returns>
        [NotNull]
        private IEnumerable<KeyValuePair<IComponent, object>> Entries()
        {
            return _provider.NamedReferences.OfType<IComponent>().Select(component =>
            {
                object named = Named(component);
                bool giveReference = named != null && (_returnNamedReferenceForAll
                    || (_returnNamedReferenceForFrameworkElements && PresentationComponentModelUtilities.IsFrameworkElement(named)));
                return new KeyValuePair<IComponent, object>(component, giveReference ? component : named ?? component);
            });
        }

        [CanBeNull]
        private static object Named([NotNull] IComponent component)
        {
            return (component as IObjectProxy)?.ProxiedObject;
        }
    }
}
