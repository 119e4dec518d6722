using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.OperationModel
{
    /// <summary>
    /// A list of items to monitor.
    /// </summary>
    [Editor("BriviNex.EasyOpc.UA.Design.UAMonitoredItemArgumentsCollectionEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public class UAMonitoredItemArgumentsCollection : Collection<UAMonitoredItemArguments>
    {
        /// <summary>
        /// Adds the items, in their order, at the end of the list.
        /// </summary>
        public void AddRange([NotNull] IEnumerable<UAMonitoredItemArguments> items)
        {
            foreach (UAMonitoredItemArguments item in items)
                Add(item);
        }
    }
}
