using System.Collections.ObjectModel;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel
{
    /// <summary>
    /// Something that XAML adds to a component or element, e.g. an extender's setting.
    /// </summary>
    public abstract class ComponentExtension
    {
    }

    public class ComponentExtensionCollection : Collection<ComponentExtension>
    {
    }

    /// <summary>
    /// An extension kept by an element (in Live.Extensions), which applies to that element.
    /// </summary>
    public interface IElementExtension
    {
        /// <param name="owner">The component that stands for the element; null to detach.</param>
        /// <param name="components">The components among which the owner is.</param>
        void SetOwner([CanBeNull] IComponent owner, [CanBeNull] ComponentCollection components);
    }

    /// <summary>
    /// The extensions of an element, the value of its Live.Extensions.
    /// </summary>
    public class ElementExtensions : IElementExtension
    {
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComponentExtensionCollection Extensions { get; private set; } = new ComponentExtensionCollection();

        public void SetOwner(IComponent owner, ComponentCollection components)
        {
            foreach (ComponentExtension extension in Extensions)
                (extension as IElementExtension)?.SetOwner(owner, components);
        }

        /// <summary>
        /// A copy with copies of the extensions, to be changed without changing these.
        /// </summary>
        [NotNull]
        public ElementExtensions TypedClone()
        {
            var clone = (ElementExtensions)MemberwiseClone();
            clone.Extensions = new ComponentExtensionCollection();
            foreach (ComponentExtension extension in Extensions)
                clone.Extensions.Add(BriviNex.BaseLib.Utilities.ObjectUtilities.WeakClone(extension));
            return clone;
        }
    }
}
