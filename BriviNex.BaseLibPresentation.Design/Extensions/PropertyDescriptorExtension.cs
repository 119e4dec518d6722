using System.ComponentModel;
using System.Linq;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="PropertyDescriptor"/>.
    /// </summary>
    internal static class PropertyDescriptorExtension
    {
        /// <summary>
        /// A wrapper for the standard <see cref="PropertyDescriptor.ShouldSerializeValue(object)"/> method,
        /// which also treats the properties with <see cref="DesignerSerializationVisibility.Hidden"/>
        /// as not to be serialized.
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <param name="component">The component.</param>
        public static bool WpfDesignerShouldSerializeValue([NotNull] this PropertyDescriptor propertyDescriptor, [NotNull] object component)
        {
            // Only the first visibility attribute counts; with no attribute the decision falls
            // through to the descriptor.
            var attribute = propertyDescriptor.Attributes.OfType<DesignerSerializationVisibilityAttribute>().FirstOrDefault();
            // Hidden wins over the descriptor's own answer, so a property with a non-default value
            // is still left out.
            if ((attribute != null) && (attribute.Visibility == DesignerSerializationVisibility.Hidden))
                return false;

            return propertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
