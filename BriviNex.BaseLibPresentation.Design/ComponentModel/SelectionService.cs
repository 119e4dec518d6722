/*
 * Keeps a designer host's selection as a list of non-null components that is swapped whole by
 * SetSelectedComponents, which raises SelectionChanging before the swap and SelectionChanged after
 * it. The constructor hooks the host's component change service, where the host offers one, so
 * that removing a selected component reselects the others through the same path and raises the
 * same events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The components selected in a designer host; a component removed from the host is no
    /// longer selected.
    /// </summary>
    internal class SelectionService : ISelectionService
    {
        /// <summary>
        /// Never null; it is replaced by a new list on each change rather than changed in place,
        /// and GetSelectedComponents hands out copies of it.
        /// </summary>
        [NotNull] private List<object> _selected = new List<object>();

        public SelectionService([NotNull] IDesignerHost host)
        {
            if (host.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService)
                changeService.ComponentRemoved += (sender, e) =>
                {
                    // Only a selected component causes a change, so removing an unselected one
                    // raises no events; the others keep their order, so the primary selection
                    // stays the same unless it was the one removed.
                    if (GetComponentSelected(e.Component))
                        SetSelectedComponents(_selected.Where(component => component != e.Component).ToArray());
                };
        }

        public event EventHandler SelectionChanging;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// The first component of the list, or null when nothing is selected.
        /// </summary>
        public object PrimarySelection => _selected.FirstOrDefault();

        public int SelectionCount => _selected.Count;

        public bool GetComponentSelected(object component)
        {
            return _selected.Contains(component);
        }

        public ICollection GetSelectedComponents()
        {
            return _selected.ToArray();
        }

        public void SetSelectedComponents(ICollection components)
        {
            SetSelectedComponents(components, SelectionTypes.Replace);
        }

        /// <summary>
        /// Replaces the selection; the first component becomes the primary one. Null components
        /// are left out.
        /// </summary>
        public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            SelectionChanging?.Invoke(this, EventArgs.Empty);
            // A null collection gives an empty selection, and duplicates are kept, so
            // SelectionCount counts each copy. For example, {a, null, b} becomes [a, b], with a as
            // the primary selection.
            _selected = (components ?? new object[0]).Cast<object>().Where(component => component != null).ToList();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
