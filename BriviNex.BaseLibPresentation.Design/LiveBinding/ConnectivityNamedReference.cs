using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.ComponentModel.Referencing.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    /// <summary>
    /// A reference to a component of the <see cref="IConnectivity"/> type.
    /// </summary>
    [TypeConverter(typeof(AutoExtensibleComponentReferenceConverter<IConnectivity>))]
    [DisplayName("Connectivity Named Reference")]
    [Designable]
    [Serializable]
    [CLSCompliant(true)]
    [ComVisible(false)]
    public sealed class ConnectivityNamedReference : NamedReference, IConnectivity, IServiceProvider
    {
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        public ConnectivityNamedReference([NotNull] string name)
            : base(Always.PassThroughNonNull(name, "name"))
        {
        }

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        /// <param name="reference">Reference to the component's object.</param>
        public ConnectivityNamedReference(
            [NotNull] string name,
            [NotNull] object reference)
            : base(Always.PassThroughNonNull(name, "name"), Always.PassThroughNonNull(reference, "reference"))
        {
        }

        /// <summary>
        /// Constructor optimized for low overhead, suitable to be used for passing objects through boundary layers.
        /// </summary>
        /// <param name="namedReference">Named reference to use for initialization.</param>
        public ConnectivityNamedReference([NotNull] ConnectivityNamedReference namedReference)
            : base((NamedReference)Always.PassThroughNonNull(namedReference, "namedReference"))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="namedReference">Other named reference to use for initialization.</param>
        public ConnectivityNamedReference([NotNull] INamedReference namedReference)
            : base(Always.PassThroughNonNull(namedReference, "namedReference"))
        {
        }

        #region IServiceProvider

        /// <summary>
        /// See <see cref="IServiceProvider.GetService"/>.
        /// </summary>
        /// <param name="serviceType">The type of service object to get. </param>
        /// <returns>A service object of type serviceType, or null if there is no service object of type serviceType. </returns>
        [CanBeNull]
        public object GetService([NotNull] Type serviceType)
        {
            // The argument is checked before the proxied object is looked at, so a null type fails
            // even when no component is resolved.
            Always.RequiresNotNull(serviceType, "serviceType");
            // When the proxied object is null or does not implement IConnectivity, the as-cast
            // yields null and the call returns null instead of throwing; a resolved connectivity
            // component is asked directly, so an unknown type gives whatever it returns.
            return ((IServiceProvider)(ProxiedObject as IConnectivity))?.GetService(serviceType);
        }

        #endregion

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        public override object Clone()
        {
            // Returns the typed copy so callers of the base Clone get a ConnectivityNamedReference
            // rather than a plain NamedReference.
            return DeepClone();
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        [NotNull]
        private ConnectivityNamedReference DeepClone()
        {
            // Passing this selects the typed copy constructor, which casts to NamedReference and
            // uses the base copy path instead of the INamedReference overload.
            return new ConnectivityNamedReference(this);
        }
    }
}
