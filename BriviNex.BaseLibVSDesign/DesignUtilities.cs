using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    public static class DesignUtilities
    {
        /// <summary>
        /// Reads a property of the object whose property is edited, e.g. the endpoint of the node
        /// being chosen.
        /// </summary>
        /// <param name="serviceProvider">The provider that the editor was given.</param>
        /// <param name="propertyName">The name of the property to read.</param>
        /// <param name="value">Set to the property's value where it is a <typeparamref name="T"/>;
        /// kept otherwise.</param>
        /// <returns>Whether the value was set.</returns>
        public static bool FindPropertyValueInContext<T>([NotNull] this IServiceProvider serviceProvider, [NotNull] string propertyName, ref T value)
        {
            return FindPropertyValueInContext(serviceProvider, new[] { propertyName }, ref value);
        }

        /// <summary>
        /// Reads the first of the properties of the object whose property is edited that has a
        /// value of <typeparamref name="T"/>.
        /// </summary>
        /// <returns>Whether the value was set.</returns>
        public static bool FindPropertyValueInContext<T>([NotNull] this IServiceProvider serviceProvider, [NotNull] string[] propertyNames, ref T value)
        {
            object instance = FindContext(serviceProvider)?.Instance;
            if (instance == null)
                return false;
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(instance);
            foreach (string propertyName in propertyNames)
            {
                if (properties[propertyName]?.GetValue(instance) is T found)
                {
                    value = found;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The context of the edited property. .NET's PropertyGrid passes its grid item, the
        /// context, as the provider too; Mono's passes a service container instead, whose editor
        /// service is a control of the PropertyGrid, whose selected grid item is the context.
        /// </summary>
        [CanBeNull]
        private static ITypeDescriptorContext FindContext([NotNull] IServiceProvider serviceProvider)
        {
            if (serviceProvider is ITypeDescriptorContext context)
                return context;
            for (var control = serviceProvider.GetService(typeof(IWindowsFormsEditorService)) as Control; control != null; control = control.Parent)
            {
                if (control is PropertyGrid propertyGrid)
                    return propertyGrid.SelectedGridItem as ITypeDescriptorContext;
            }
            return null;
        }
    }
}
