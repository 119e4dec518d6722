using System.ComponentModel;
using System.Windows;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// A XAML element under a name, e.g. the root of a designed window.
    /// </summary>
    public class NamedElement
    {
        [NotNull] private readonly string _name;
        [NotNull] private readonly FrameworkElement _element;

        public NamedElement([NotNull] string name, [NotNull] FrameworkElement element)
        {
            _name = name;
            _element = element;
        }

        /// <summary>
        /// A component that stands for the element under the name, for a container.
        /// </summary>
        [NotNull]
        public IComponent ToNamedComponent()
        {
            return new NamedReference(_name, _element);
        }
    }
}
