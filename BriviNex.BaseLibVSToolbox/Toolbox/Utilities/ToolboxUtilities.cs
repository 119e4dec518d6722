using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Toolbox.Utilities
{
    /// <summary>
    /// Utilities for toolbox support.
    /// </summary>
    public static class ToolboxUtilities
    {
        #region ConfigureProperty...

        /// <summary>
        /// Configures the specified property of an object.
        /// </summary>
        /// <param name="obj">An object to be configured.</param>
        /// <param name="name">Name of the property.</param>
        /// <param name="value">New value of the property.</param>
        public static void ConfigureProperty([CanBeNull] object obj, [CanBeNull] string name, [CanBeNull] object value)
        {
            if (obj == null)
                return;
            if (name == null)
                return;

            // This finds a public property by name. Reflection throws AmbiguousMatchException when
            // more than one property has that name, for example one hidden with new.
            PropertyInfo propertyInfo = obj.GetType().GetProperty(name);
            if (propertyInfo != null)
            {
                // The value's type is not checked. A mismatched type or a property without a
                // setter makes SetValue throw.
                propertyInfo.SetValue(obj, value, null);
            }
        }

        /// <summary>
        /// Configures the specified extender property of an object.
        /// </summary>
        /// <param name="obj">An object to be configured.</param>
        /// <param name="extender">An extender (provider).</param>
        /// <param name="name">Name of the property without "Get" or "Set".</param>
        /// <param name="value">New value of the property.</param>
        public static void ConfigureExtenderProperty([CanBeNull] object obj, [CanBeNull] object extender, [CanBeNull] string name, [CanBeNull] object value)
        {
            if (obj == null)
                return;
            if (extender == null)
                return;
            if (name == null)
                return;

            // Extender properties are Get/Set method pairs on the provider. For example, name
            // "Online" calls SetOnline(obj, value).
            MethodInfo methodInfo = extender.GetType().GetMethod("Set" + name);
            if (methodInfo != null)
            {
                methodInfo.Invoke(extender, new[] { obj, value });
            }
        }

        #endregion

        /// <summary>
        /// Obtains the specified property from an object.
        /// </summary>
        /// <param name="obj">An object to be configured.</param>
        /// <param name="name">Name of the property.</param>
        /// <returns>Value if the property.</returns>
        [CanBeNull]
        public static object ObtainProperty([CanBeNull] object obj, [CanBeNull] string name)
        {
            if (obj == null)
                return null;
            if (name == null)
                return null;

            // Null means either a missing property or a property holding null. Callers treat both
            // as "not configured yet".
            return obj.GetType().GetProperty(name)?.GetValue(obj, null);
        }

        /// <summary>
        /// Appends one component to an array of components.
        /// </summary>
        [NotNull]
        public static IComponent[] AppendComponent([NotNull] IComponent[] components, [NotNull] IComponent component)
        {
            Trace.Assert(components != null);
            Trace.Assert(component != null);
            // This returns a new array one element longer, and the input array is not changed.
            return components.Concat(new[] { component }).ToArray();
        }

        /// <summary>
        /// Creates the component of the indicated type.
        /// </summary>
        /// <param name="container">A container.</param>
        /// <param name="componentType">Type of a component.</param>
        /// <returns>The created component.</returns>
        [CanBeNull]
        public static IComponent CreateComponent([CanBeNull] IContainer container, [NotNull] Type componentType)
        {
            Trace.Assert(componentType != null);
            // With a container, only a constructor taking IContainer is used, so the component is
            // added to it. Without a container, only a parameterless constructor is used. If the
            // matching constructor is missing, the result is null.
            if (container == null)
            {
                ConstructorInfo constructorInfo = componentType.GetConstructor(Type.EmptyTypes);
                if (constructorInfo != null)
                    return constructorInfo.Invoke(null) as IComponent;
            }
            else
            {
                ConstructorInfo constructorInfo = componentType.GetConstructor(new[] { typeof(IContainer) });
                if (constructorInfo != null)
                    return constructorInfo.Invoke(new object[] { container }) as IComponent;
            }
            return null;
        }

        /// <summary>
        /// Finds a component with the indicated type in the given container.
        /// </summary>
        /// <param name="container">A container.</param>
        /// <param name="componentType">Type of a component to find.</param>
        /// <returns>Found component. If not found, returns null.</returns>
        [CanBeNull]
        public static IComponent FindComponent([CanBeNull] IContainer container, [NotNull] Type componentType)
        {
            Trace.Assert(componentType != null);
            if (container != null && container.Components != null)
            {
                foreach (IComponent comp in container.Components)
                {
                    if (comp != null)
                    {
                        Type currentType = comp.GetType();
                        // This matches the exact type or a subclass and returns the first match in
                        // container order. An interface type never matches, because IsSubclassOf
                        // does not follow interfaces.
                        if ((currentType == componentType) || currentType.IsSubclassOf(componentType))
                        {
                            return comp;
                        }
                    }
                }
            }
            return null;
        }
    }
}
