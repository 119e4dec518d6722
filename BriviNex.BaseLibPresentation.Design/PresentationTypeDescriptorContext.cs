/*
 * Type-descriptor context handed to type converters and editors at design time. It records the
 * instance and property descriptor and wraps the instance in a MasterSlavePresentationContext, so
 * the instance's own presentation context, when it provides one, takes precedence over values set
 * here. GetService serves only IReferenceService, created lazily on first request and reused, over
 * a named-reference provider that points back at this context.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class PresentationTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider, IPresentationContextProvider
    {
        [CanBeNull]
        [Description("Gets the container representing this TypeDescriptor request.")]
        public IContainer Container { get; set; }

        [CanBeNull]
        [Description("Gets the object that is connected with this type descriptor request.")]
        public object Instance { get; }

        [Description("Gets the PropertyDescriptor that is associated with the given context item.")]
        public PropertyDescriptor PropertyDescriptor { get; }

        [Description("Gets and sets a value that specifies contextual information about a object, such as its target object, target property, root object and name resolver.")]
        public IPresentationContext PresentationContext { get; set; }

        private readonly bool _returnNamedReferenceForAll;
        private readonly bool _returnNamedReferenceForFrameworkElements;

        public PresentationTypeDescriptorContext([CanBeNull] object instance, [CanBeNull] PropertyDescriptor propertyDescriptor,
            bool returnNamedReferenceForAll, bool returnNamedReferenceForFrameworkElements)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
            // If the instance is not an IPresentationContextProvider, the master is null and the
            // wrapper uses only its own values.
            PresentationContext = new MasterSlavePresentationContext(instance as IPresentationContextProvider);
            _returnNamedReferenceForAll = returnNamedReferenceForAll;
            _returnNamedReferenceForFrameworkElements = returnNamedReferenceForFrameworkElements;
        }

        [CanBeNull]
        private IReferenceService _referenceService;

        [CanBeNull]
        public object GetService([CanBeNull] Type serviceType)
        {
            if (serviceType == typeof(IReferenceService))
            {
                return _referenceService ?? (_referenceService =
                    new WpfReferenceService(new WpfNamedReferenceProvider(this), _returnNamedReferenceForAll, _returnNamedReferenceForFrameworkElements));
            }

            // Every other service type, and a null type, yields null.
            return null;
        }

        /// <summary>
        /// Change notifications are not forwarded anywhere: OnComponentChanging always approves and
        /// OnComponentChanged does nothing.
        /// </summary>
        [Description("Raises the ComponentChanging event.")]
        public bool OnComponentChanging()
        {
            // The change may proceed.
            return true;
        }

        [Description("Raises the ComponentChanged event.")]
        public void OnComponentChanged()
        {
        }
    }
}
