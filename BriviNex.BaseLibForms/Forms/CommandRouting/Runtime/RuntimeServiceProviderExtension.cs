using System;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting.Runtime
{
    public static class RuntimeServiceProviderExtension
    {
        /// <summary>
        /// The runtime services of the control: the first control of its parent chain, itself
        /// included, that is a service provider (the main form); null where there is none.
        /// </summary>
        [CanBeNull]
        public static IServiceProvider FindRuntimeServiceProvider([NotNull] this Control control)
        {
            for (Control current = control; current != null; current = current.Parent)
            {
                if (current is IServiceProvider serviceProvider)
                    return serviceProvider;
            }
            return null;
        }
    }
}
