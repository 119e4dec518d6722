/*
 * Implements the setup-object service by passing each non-null object in the given sequence,
 * together with the designer host, to a per-object adjustment step.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class LiveBindingSetupObjectService : ISetupObjectService
    {
        public void SetupObjects(IDesignerHost host, IEnumerable<object> objects)
        {
            // Null entries are skipped, so AdjustObject always gets an object.
            foreach (object obj in objects)
            {
                if (obj != null)
                    AdjustObject(host, obj);
            }
        }

        private static void AdjustObject([CanBeNull] IDesignerHost host, [NotNull] object obj)
        {
        }
    }
}
