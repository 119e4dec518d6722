using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.ComponentModel.Referencing.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    [Serializable]
    [CLSCompliant(true)]
    [ComVisible(false)]
    [Designable]
    [TypeConverter(typeof(AutoExtensibleComponentReferenceConverter<IExtenderEventProvider>))]
    [DisplayName("Extender Event Provider Named Reference")]
    public sealed class ExtenderEventProviderNamedReference : NamedReference, IExtenderEventProvider
    {
        /// <summary>
        /// Initializes a new instance of <b>ExtenderEventProviderNamedReference</b> using a specified component
        /// name.
        /// </summary>
        /// <param name="name">
        /// Name of the component.
        /// </param>
        // ReSharper disable once AnnotateNotNullParameter
        public ExtenderEventProviderNamedReference([NotNull] string name) :
            base(Always.PassThroughNonNull(name, nameof(name)))
        {
        }

        /// <summary>
        /// Initializes a new instance of <b>ExtenderEventProviderNamedReference</b> using a specified component
        /// name and a reference to the component.
        /// </summary>
        /// <param name="name">
        /// Name of the component.
        /// </param>
        /// <param name="reference">
        /// Reference to the component.
        /// </param>
        // ReSharper disable once AnnotateNotNullParameter
        public ExtenderEventProviderNamedReference([NotNull] string name, [NotNull] object reference) :
            base(Always.PassThroughNonNull(name, nameof(name)), Always.PassThroughNonNull(reference, nameof(reference)))
        {
        }

        /// <summary>
        /// Initializes a new instance of <b>ExtenderEventProviderNamedReference</b> using an existing instance of
        /// same type as the source.
        /// </summary>
        /// <param name="namedReference">
        /// <b>ExtenderEventProviderNamedReference</b>, the state of which will be copied to this newly initialized
        /// instance.
        /// </param>
        /// <seealso cref="Clone"/>
        // ReSharper disable once AnnotateNotNullParameter
        public ExtenderEventProviderNamedReference([NotNull] ExtenderEventProviderNamedReference namedReference) :
            base((NamedReference)Always.PassThroughNonNull(namedReference, nameof(namedReference)))
        {
        }

        /// <summary>
        /// Initializes a new instance of <b>ExtenderEventProviderNamedReference</b> using an existing
        /// <see cref="INamedReference"/>.
        /// </summary>
        /// <param name="namedReference">
        /// An instance of <b>INamedReference</b>, the state of which will be copied to this newly
        /// initialized instance.
        /// </param>
        /// <seealso cref="Clone"/>
        // ReSharper disable once AnnotateNotNullParameter
        public ExtenderEventProviderNamedReference([NotNull] INamedReference namedReference) :
            base(Always.PassThroughNonNull(namedReference, nameof(namedReference)))
        {
        }

        #region IExtenderEventProvider Members

        /// <summary>
        /// This reference never extends anything, but it still rejects a null extendee.
        /// </summary>
        public bool CanExtend(
            // ReSharper disable once UnusedParameter.Global
            object extendee)
        {
            Always.RequiresNotNull(extendee, nameof(extendee));
            return false;
        }

        #endregion

        /// <summary>
        /// The copy constructor copies the named-reference state, so Clone returns the same
        /// concrete type.
        /// </summary>
        [NotNull]
        private ExtenderEventProviderNamedReference DeepClone() => new ExtenderEventProviderNamedReference(this);

        /// <summary>
        /// Returns a copy of this instance of a reference to a component.
        /// </summary>
        /// <returns>
        /// <b>Object</b> that represents a copy of this instance of a reference to a component.
        /// By default, it should be a <see cref="ExtenderEventProviderNamedReference"/>.
        /// </returns>
        public override object Clone() => this.DeepClone();
    }
}
