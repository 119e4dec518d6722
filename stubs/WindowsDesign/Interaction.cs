// Stand-in for the interaction part of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.Interaction, which no registry serves): the selection of the designer.
using System;
using System.Linq;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Interaction
{
    /// <summary>
    /// The model items selected in the designer.
    /// </summary>
    public class Selection : ContextItem
    {
        private readonly ModelItem[] _selectedObjects;

        public Selection()
            : this(new ModelItem[0])
        {
        }

        public Selection(params ModelItem[] selectedObjects)
        {
            _selectedObjects = selectedObjects;
        }

        /// <summary>
        /// The first item selected; null when nothing is.
        /// </summary>
        public ModelItem PrimarySelection => _selectedObjects.FirstOrDefault();

        public override Type ItemType => typeof(Selection);

        internal ModelItem[] SelectedObjects => _selectedObjects;
    }

    /// <summary>
    /// Changes the selection of a context.
    /// </summary>
    public static class SelectionOperations
    {
        /// <summary>
        /// Makes the item the primary selection, keeping the others selected.
        /// </summary>
        public static Selection Select(EditingContext context, ModelItem itemToSelect)
        {
            ModelItem[] others = Items(context).Where(item => item != itemToSelect).ToArray();
            return Set(context, new[] { itemToSelect }.Concat(others).ToArray());
        }

        public static Selection SelectOnly(EditingContext context, ModelItem itemToSelect)
        {
            return Set(context, itemToSelect);
        }

        /// <summary>
        /// Selects the item, or unselects it if it was selected.
        /// </summary>
        public static Selection Toggle(EditingContext context, ModelItem itemToToggle)
        {
            ModelItem[] items = Items(context);
            return items.Contains(itemToToggle)
                ? Set(context, items.Where(item => item != itemToToggle).ToArray())
                : Set(context, items.Concat(new[] { itemToToggle }).ToArray());
        }

        private static ModelItem[] Items(EditingContext context)
        {
            return context.Items.GetValue<Selection>().SelectedObjects;
        }

        private static Selection Set(EditingContext context, params ModelItem[] items)
        {
            var selection = new Selection(items);
            context.Items.SetValue(selection);
            return selection;
        }
    }
}
