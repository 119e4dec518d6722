using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Collections.ObjectModel;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing;
using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpc.UA.Design
{
    /// <summary>
    /// Editor for collection of <see cref="UAMonitoredItemArgumentsCollection"/>.
    /// </summary>
    public class UAMonitoredItemArgumentsCollectionEditor : CollectionEditor2
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UAMonitoredItemArgumentsCollectionEditor()
            : base(typeof(UAMonitoredItemArgumentsCollection))
        {
            SizeFactor = SizeFactors.Large;
            SupportOrdering = false;
        }

        /// <summary>
        /// When overridden in a derived class, sets the items of the current collection value to
        /// the specified array of objects in the current user interface (UI) context.
        /// </summary>
        /// <param name="editValue">
        /// An instance of the value being edited.
        /// </param>
        /// <param name="value">
        /// An array of objects to set the items of the current collection value to.
        /// </param>
        /// <returns>
        /// Collection whose items were set.
        /// </returns>
        protected override object SetItems(object editValue, object[] value)
        {
            // Argument checking
            Always.RequiresNotNull(editValue, nameof(editValue));
            Always.RequiresNotNull(value, nameof(value));

            var collection = editValue as UAMonitoredItemArgumentsCollection;
            if (collection != null)
            {
                // Clearing and refilling the same instance keeps references to the edited
                // collection valid; it is returned as is.
                collection.Clear();
                // Every item must be a UAMonitoredItemArguments or the cast throws. By then the
                // collection has already been cleared.
                collection.AddRange(value.Cast<UAMonitoredItemArguments>());
                return editValue;
            }

            // Collections of any other type are handled by the base editor.
            return base.SetItems(editValue, value);
        }
    }
}
