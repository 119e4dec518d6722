using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Markup;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel
{
    /// <summary>
    /// The non-visual components of a XAML root (connectivities, binders, extenders, ...), with the
    /// extender settings that they give to each other.
    /// </summary>
    [ContentProperty("Components")]
    public class ComponentBag
    {
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<IComponent> Components { get; } = new Collection<IComponent>();

        /// <summary>
        /// Extender settings of the components, each naming its extendee.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComponentExtensionCollection Extensions { get; } = new ComponentExtensionCollection();
    }
}
