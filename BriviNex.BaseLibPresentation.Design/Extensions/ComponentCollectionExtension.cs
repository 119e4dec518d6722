using System.ComponentModel;
using System.Linq;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ComponentCollection"/> class.
    /// </summary>
    internal static class ComponentCollectionExtension
    {
        /// <summary>
        /// Finds the component that has an object (such as a <see cref="DataComponentBinding"/>) as the explicit object.
        /// </summary>
        /// <param name="components">The <see cref="ComponentCollection"/>.</param>
        /// <param name="element">The element (object).</param>
        /// <returns>
        /// The found component. If not found, null is returned.
        /// </returns>
        [CanBeNull]
        public static IComponent FindComponentWithElement([NotNull] this ComponentCollection components,
            [NotNull] object element)
        {
            // The first match in enumeration order wins, so a direct component takes precedence
            // over later proxies of the same element.
            foreach (IComponent component in components)
            {
                // ReSharper disable PossibleUnintendedReferenceComparison
                if (component == element)
                    return component;
                // Reference comparison is intended: a proxy matches only when it wraps this exact
                // instance, not an equal one.
                if ((component as IObjectProxy)?.ProxiedObject == element)
                    return component;
                // ReSharper restore PossibleUnintendedReferenceComparison
            }

            // An empty collection or no match gives null; callers must check for it.
            return null;
        }

        /// <summary>
        /// Finds a component by checking the component's name.
        /// </summary>
        /// <param name="components">The <see cref="ComponentCollection"/>.</param>
        /// <param name="name">The component name.</param>
        /// <returns>
        /// The found component. If not found, null is returned.
        /// </returns>
        [CanBeNull]
        // ReSharper disable once RedundantNameQualifier
        public static IComponent FindComponentByName([NotNull] this ComponentCollection components, [NotNull] string name)
        {
            // Ordinal, case-sensitive comparison; with duplicate names the first component in
            // collection order is returned.
            return components.Cast<IComponent>().Select(component =>
                new { component, componentName = PresentationComponentModelUtilities.GetObjectName(component) }).Where(
                    a => string.Equals(a.componentName, name)).Select(a => a.component).FirstOrDefault();
        }
    }
}
