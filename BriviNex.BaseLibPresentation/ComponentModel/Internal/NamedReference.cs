using System;
using System.Collections;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// Something that stands for an object by its name.
    /// </summary>
    public interface INamedReference
    {
        /// <returns>The object named; null when it cannot be reached.</returns>
        [CanBeNull]
        object GetCurrentReference();

        [NotNull]
        string GetReferenceName();
    }

    /// <summary>
    /// Gives the named references that can be resolved, e.g. the named components of a designer.
    /// </summary>
    public interface INamedReferenceProvider
    {
        [NotNull]
        ICollection NamedReferences { get; }
    }

    /// <summary>
    /// A component that stands for an object by its name: the object given, or else the one
    /// that the name resolves to in its presentation context.
    /// </summary>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    // A designer host gives every component a designer, the first one (the XAML root's reference)
    // a root designer; both are in the design assembly.
    [Designer("System.ComponentModel.Design.ComponentDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Designer("BriviNex.BaseLib.Presentation.Design.ComponentModel.ReferenceRootDesigner, BriviNex.BaseLibPresentation.Design",
        "System.ComponentModel.Design.IRootDesigner, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")]
    public class NamedReference : IComponent, INamedReference, IObjectProxy, ICloneable
    {
        [CanBeNull] private object _reference;

        public NamedReference([NotNull] string name)
        {
            Name = name;
        }

        public NamedReference([NotNull] string name, [CanBeNull] object reference)
            : this(name)
        {
            _reference = reference;
        }

        /// <summary>
        /// A copy: the same name, object and context.
        /// </summary>
        public NamedReference([NotNull] NamedReference namedReference)
            : this(namedReference.Name, namedReference._reference)
        {
            PresentationContext = namedReference.PresentationContext;
        }

        /// <summary>
        /// A reference of the same name to the object that the other reference names now.
        /// </summary>
        public NamedReference([NotNull] INamedReference namedReference)
            : this(namedReference.GetReferenceName(), namedReference.GetCurrentReference())
        {
        }

        [NotNull]
        public string Name { get; }

        /// <summary>
        /// Where the name is resolved when no object was given.
        /// </summary>
        [CanBeNull]
        internal IPresentationContext PresentationContext { get; set; }

        public object ProxiedObject => _reference ?? PresentationContext?.NameResolver?.Resolve(Name);

        [Browsable(false)]
        public ISite Site { get; set; }

        public event EventHandler Disposed;

        public object GetCurrentReference()
        {
            return ProxiedObject;
        }

        public string GetReferenceName()
        {
            return Name;
        }

        public virtual object Clone()
        {
            return new NamedReference(this);
        }

        public void Dispose()
        {
            _reference = null;
            PresentationContext = null;
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
