using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities
{
    public static class PresentationComponentModelUtilities
    {
        /// <summary>
        /// The name under which XAML refers to the object: a named reference's name, a sited
        /// component's site name or an element's name.
        /// </summary>
        /// <returns>Null for an object without a name.</returns>
        [CanBeNull]
        public static string GetObjectName([CanBeNull] object value)
        {
            if (value is INamedReference namedReference)
                return namedReference.GetReferenceName();
            if (value is IComponent component && component.Site != null)
                return component.Site.Name;
            if (value is DependencyObject element)
                return GetElementName(element);
            return null;
        }

        /// <summary>
        /// Whether the object is a XAML element (a FrameworkElement).
        /// </summary>
        public static bool IsFrameworkElement([CanBeNull] object value)
        {
            return value is DependencyObject && IsFrameworkElementCore(value);
        }

        // Apart, so that only objects of WPF load its framework.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFrameworkElementCore([NotNull] object value)
        {
            return value is FrameworkElement;
        }

        // Apart, so that only objects of WPF load its framework.
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        private static string GetElementName([NotNull] DependencyObject element)
        {
            string name = (element as FrameworkElement)?.Name;
            return string.IsNullOrEmpty(name) ? null : name;
        }
    }
}
