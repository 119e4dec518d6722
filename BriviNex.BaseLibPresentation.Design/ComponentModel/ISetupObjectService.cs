using System.Collections.Generic;
using System.ComponentModel.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Sets up objects that are put into a designer host, e.g. components of a kind.
    /// </summary>
    internal interface ISetupObjectService
    {
        void SetupObjects([CanBeNull] IDesignerHost host, [NotNull] IEnumerable<object> objects);
    }
}
