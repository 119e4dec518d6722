using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Connectivity.Data
{
    /// <summary>
    /// The rows of a <see cref="LivePointDataView"/>, in their order; the view follows each change.
    /// </summary>
    public class PointDataRowDefinitionCollection : ObservableCollection<PointDataRowDefinition>
    {
        public void AddRange([NotNull] IEnumerable<PointDataRowDefinition> rows)
        {
            foreach (PointDataRowDefinition row in rows)
                Add(row);
        }
    }
}
