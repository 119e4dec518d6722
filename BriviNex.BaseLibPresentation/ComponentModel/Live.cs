/*
 * Registers two attached properties on Live, each defaulting to null and read or written through a
 * typed getter and setter pair.
 */
using System.Windows;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel
{
    /// <summary>
    /// The attached properties through which XAML gives elements their live components: the root's
    /// component bag, and each element's extensions (e.g. the bindings that extenders give it).
    /// </summary>
    public static class Live
    {
        /// <summary>
        /// XAML finds the GetExtensions and SetExtensions accessors by this registered name, so
        /// renaming one side alone breaks their use from markup.
        /// </summary>
        [NotNull]
        public static readonly DependencyProperty ExtensionsProperty = DependencyProperty.RegisterAttached(
            "Extensions", typeof(ElementExtensions), typeof(Live), new PropertyMetadata(null));

        /// <summary>
        /// There is no change callback, so setting or clearing the bag only stores it.
        /// </summary>
        [NotNull]
        public static readonly DependencyProperty ComponentBagProperty = DependencyProperty.RegisterAttached(
            "ComponentBag", typeof(ComponentBag), typeof(Live), new PropertyMetadata(null));

        [CanBeNull]
        public static ElementExtensions GetExtensions([NotNull] DependencyObject element)
        {
            // This yields null when nothing was set, and the registered property type keeps values
            // of other types out.
            return (ElementExtensions)element.GetValue(ExtensionsProperty);
        }

        public static void SetExtensions([NotNull] DependencyObject element, [CanBeNull] ElementExtensions value)
        {
            element.SetValue(ExtensionsProperty, value);
        }

        [CanBeNull]
        public static ComponentBag GetComponentBag([NotNull] DependencyObject element)
        {
            return (ComponentBag)element.GetValue(ComponentBagProperty);
        }

        public static void SetComponentBag([NotNull] DependencyObject element, [CanBeNull] ComponentBag value)
        {
            element.SetValue(ComponentBagProperty, value);
        }
    }
}
