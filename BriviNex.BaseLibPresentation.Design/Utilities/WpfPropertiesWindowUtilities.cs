using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Utility methods for working with the WPF Property Window.
    /// </summary>
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    internal static class WpfPropertiesWindowUtilities
    {
        /// <summary>
        /// Facilitates some useful commands.
        /// </summary>
        /// <param name="commands"></param>
        /// <param name="elementInsidePropertyContainer"></param>
        public static void DoCommands(WpfPropertiesWindowCommands commands,
            [CanBeNull] FrameworkElement? elementInsidePropertyContainer)
        {
            // Commands are flags and may be combined; they run in the order written, so
            // HidePropertyContainerIfNullValue together with UnHidePropertyContainer leaves the
            // container visible. A null element makes every command a no-op.
            if ((commands & WpfPropertiesWindowCommands.HideMarker) != 0)
                if (elementInsidePropertyContainer != null)
                {
                    FrameworkElement? marker = FindFrameworkElement(elementInsidePropertyContainer, "Marker", 10, true);
                    // The 10 above is how many levels of recursion we let the search go
                    if (marker != null)
                    {
                        marker.Visibility = Visibility.Hidden;
                    }
                }

            if ((commands & WpfPropertiesWindowCommands.HideTooltipOnNameArea) != 0)
                if (elementInsidePropertyContainer != null)
                {
                    FrameworkElement? nameArea = FindFrameworkElement(elementInsidePropertyContainer, "NameArea", 10, true);
                    // The 10 above is how many levels of recursion we let the search go
                    if (nameArea != null)
                    {
                        nameArea.ToolTip = null;
                    }
                }

            if ((commands & WpfPropertiesWindowCommands.HidePropertyContainerIfNullValue) != 0)
                if (elementInsidePropertyContainer != null)
                {
                    FrameworkElement? propertyContainer = FindFrameworkElement(elementInsidePropertyContainer, "PropertyContainer", 10, true);
                    // The 10 above is how many levels of recursion we let the search go
                    if (propertyContainer != null && propertyContainer.Visibility != Visibility.Hidden)
                    {
                        // The Visibility check makes repeated hiding a no-op, and Tag is written
                        // only while empty, so the first real height survives. Heights within 0.5
                        // of zero count as already collapsed and are not stored; an automatic
                        // (NaN) height is.
                        propertyContainer.Visibility = Visibility.Hidden;
                        if (propertyContainer.Tag == null && (double.IsNaN(propertyContainer.Height) || System.Math.Abs(propertyContainer.Height) > 0.5))
                        {
                            propertyContainer.Tag = propertyContainer.Height;
                        }
                        // Hidden alone still reserves layout space; a zero height removes the gap.
                        propertyContainer.Height = 0;
                    }
                }

            if ((commands & WpfPropertiesWindowCommands.UnHidePropertyContainer) != 0)
                if (elementInsidePropertyContainer != null)
                {
                    FrameworkElement? propertyContainer = FindFrameworkElement(elementInsidePropertyContainer, "PropertyContainer", 10, true);
                    // The 10 above is how many levels of recursion we let the search go
                    if (propertyContainer != null && propertyContainer.Visibility != Visibility.Visible)
                    {
                        // The stored height is restored only while Height is still near zero, so a
                        // height set since hiding is kept. Tag stays in place for the next hide.
                        propertyContainer.Visibility = Visibility.Visible;
                        object tag = propertyContainer.Tag;
                        if (tag is double)
                        {
                            double value = (double) tag;
                            if (System.Math.Abs(propertyContainer.Height) < 0.5)
                            {
                                propertyContainer.Height = value;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Searches the tree of WPF elements for a particular element.
        /// </summary>
        /// <param name="element">Element to start search from (and then go up the tree).</param>
        /// <param name="nameToSearch">Name of the element (in XAML) to search for.</param>
        /// <param name="maxRecursion">Maximum search depth.</param>
        /// <param name="insideProperty">Whether we are inside a property's value area.</param>
        [CanBeNull]
        public static FrameworkElement? FindFrameworkElement([NotNull] FrameworkElement element, [NotNull] string nameToSearch, int maxRecursion, bool insideProperty)
        {
            // If we are inside a property's value area...
            if (element is PropertyContainer propertyContainer)
            {
                // But the PropertyContainer is what we are *looking* for...
                if (string.Equals(nameToSearch, "PropertyContainer", System.StringComparison.OrdinalIgnoreCase))
                {
                    // When the target is the PropertyContainer, the first one reached is returned,
                    // whatever its Name.
                    return element;
                }

                // We have a method input parameter for finding out whether we are inside a property
                if (insideProperty)
                {
                    // With insideProperty set, the search stops at this boundary and never climbs
                    // past the property's own container.
                    return null;
                }
            }

            // Only direct children of a Panel are compared by name, case-insensitively; the start
            // element's own name is never checked.
            if (element is Panel panel)
            {
                // First search within the children
                if (panel.Children != null)
                    foreach (object child in panel.Children)
                    {
                        FrameworkElement? childElement = child as FrameworkElement;
                        if (childElement != null && string.Equals(childElement.Name, nameToSearch, System.StringComparison.OrdinalIgnoreCase))
                            return childElement;
                    }
            }

            // Then go level up
            if (maxRecursion <= 0)
                return null;

            // Search up in logical tree
            FrameworkElement? search = element.Parent as FrameworkElement;
            // Each level up costs one from maxRecursion; the logical parent is tried first, then
            // the templated parent. Both branches recurse, so up to 2^maxRecursion paths may be
            // walked in the worst case.
            if (search != null)
            {
                FrameworkElement? result = FindFrameworkElement(search, nameToSearch, maxRecursion - 1, insideProperty);
                if (result != null)
                {
                    return result;
                }
            }

            // Search up in visual/templated tree
            search = element.TemplatedParent as FrameworkElement;
            if (search != null)
            {
                FrameworkElement? result = FindFrameworkElement(search, nameToSearch, maxRecursion - 1, insideProperty);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes the property window (tricka?).
        /// </summary>
        /// <param name="editingContext"></param>
        /// <param name="onlyIfComponent"></param>
        public static void Refresh([CanBeNull] EditingContext? editingContext, bool onlyIfComponent)
        {
            // Without an editing context or a primary selection there is nothing to refresh. With
            // onlyIfComponent set, only selections whose current value is an IComponent are
            // refreshed.
            Selection? selection = editingContext?.Items?.GetValue<Selection>();
            ModelItem? primarySelection = selection?.PrimarySelection;
            if (primarySelection == null)
            {
                return;
            }
            if (!onlyIfComponent || primarySelection.GetCurrentValue() is IComponent)
            {
                // Toggle removes the already-selected item and Select puts it back, which makes
                // the property window rebuild for it. Swapping the two would leave the item
                // deselected.
                SelectionOperations.Toggle(editingContext!, primarySelection);
                SelectionOperations.Select(editingContext!, primarySelection);
            }
        }

        /// <summary>
        /// Returns whether the specified <paramref name="dependencyObject"/> is owned by a collection editor.
        /// </summary>
        /// <remarks>
        /// For example, it fails in this way when the user presses the button [...]:
        /// System.Reflection.TargetInvocationException: Exception has been thrown by the target of an invocation. ---> System.InvalidOperationException:
        /// The supplied DependencyObject is not a valid framework element or dependency object.
        /// </remarks>
        public static bool OwnerIsCollectionEditor([NotNull] DependencyObject dependencyObject)
        {
            Window? window = Window.GetWindow(dependencyObject);
            // Matches on the window's type name only, ordinally; an element not hosted in a window
            // gives null and so false.
            if (string.Equals(window?.GetType().Name, "DialogValueEditorHost"))
            {
                return true;
            }

            return false;
        }
    }
}
