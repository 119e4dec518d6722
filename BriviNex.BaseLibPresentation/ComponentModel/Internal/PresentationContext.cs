using System.Xaml;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// Where named references are resolved: the names of a XAML root, and the element being
    /// worked on.
    /// </summary>
    public interface IPresentationContext
    {
        bool IsValid { get; set; }

        /// <summary>
        /// The object whose property is being worked on, e.g. by a XAML markup extension.
        /// </summary>
        [CanBeNull]
        object TargetObject { get; set; }

        [CanBeNull]
        object TargetProperty { get; set; }

        /// <summary>
        /// Resolves names to objects; when null, the root's name scope does.
        /// </summary>
        [CanBeNull]
        IXamlNameResolver NameResolver { get; set; }

        /// <summary>
        /// Gives the names of objects.
        /// </summary>
        [CanBeNull]
        IXamlNameProvider NameProvider { get; set; }

        [CanBeNull]
        IRootObjectProvider RootObjectProvider { get; set; }

        /// <summary>
        /// The element being worked on, e.g. the target of a binding being edited.
        /// </summary>
        [CanBeNull]
        NamedReference TargetElement { get; set; }
    }

    public class PresentationContext : IPresentationContext
    {
        public bool IsValid { get; set; }

        public object TargetObject { get; set; }

        public object TargetProperty { get; set; }

        public IXamlNameResolver NameResolver { get; set; }

        public IXamlNameProvider NameProvider { get; set; }

        public IRootObjectProvider RootObjectProvider { get; set; }

        public NamedReference TargetElement { get; set; }
    }

    /// <summary>
    /// Something that has a presentation context.
    /// </summary>
    public interface IPresentationContextProvider
    {
        [CanBeNull]
        IPresentationContext PresentationContext { get; set; }
    }

    public class PresentationContextProvider : IPresentationContextProvider
    {
        public IPresentationContext PresentationContext { get; set; }
    }
}
