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
        bool IsValid { get; }

        /// <summary>
        /// Resolves names to objects; when null, the root's name scope does.
        /// </summary>
        [CanBeNull]
        IXamlNameResolver NameResolver { get; }

        [CanBeNull]
        IRootObjectProvider RootObjectProvider { get; }

        /// <summary>
        /// The element being worked on, e.g. the target of a binding being edited.
        /// </summary>
        [CanBeNull]
        NamedReference TargetElement { get; }
    }

    public class PresentationContext : IPresentationContext
    {
        public bool IsValid { get; set; }

        public IXamlNameResolver NameResolver { get; set; }

        public IRootObjectProvider RootObjectProvider { get; set; }

        public NamedReference TargetElement { get; set; }
    }

    /// <summary>
    /// Something that has a presentation context.
    /// </summary>
    public interface IPresentationContextProvider
    {
        [CanBeNull]
        IPresentationContext PresentationContext { get; }
    }

    public class PresentationContextProvider : IPresentationContextProvider
    {
        public IPresentationContext PresentationContext { get; set; }
    }

    /// <summary>
    /// Gives the root object of a XAML tree.
    /// </summary>
    public class RootObjectProvider : IRootObjectProvider
    {
        public RootObjectProvider([CanBeNull] object rootObject)
        {
            RootObject = rootObject;
        }

        public object RootObject { get; }
    }
}
