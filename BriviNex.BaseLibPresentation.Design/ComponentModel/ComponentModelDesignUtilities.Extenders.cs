using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal static partial class ComponentModelDesignUtilities
    {
        /// <summary>
        /// The values that the extender providers of the component's container give it, each as a
        /// SetExtendedProperty of its provider, e.g. to show them in the property window or to
        /// save them to XAML.
        /// </summary>
        /// <param name="useDesignTimeProperties">Whether each value is read through the provider's
        /// own Get&lt;Name&gt; method where it has one, rather than through the property.</param>
        [NotNull, ItemNotNull]
        public static IEnumerable<ComponentExtension> GetExtenderExtensions([NotNull] this System.ComponentModel.IComponent component,
            bool useDesignTimeProperties)
        {
            var result = new List<ComponentExtension>();
            // A sited component's properties include those that the container's extender
            // providers give it.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
            {
                var provider = (property.Attributes[typeof(ExtenderProvidedPropertyAttribute)] as ExtenderProvidedPropertyAttribute)?.Provider;
                if (provider == null)
                    continue;
                MethodInfo getter = useDesignTimeProperties ? GetExtendedPropertyGetter(property, component.GetType()) : null;
                object value = getter == null
                    ? property.GetValue(component)
                    : getter.Invoke(getter.IsStatic ? null : provider, new object[] { component });
                result.Add(new SetExtendedProperty(provider, component, property.Name, value));
            }
            return result;
        }
    }
}
