using System;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting.Runtime
{
    /// <summary>
    /// The services of a control at run time: the control itself, where it is of the type asked,
    /// else its site's.
    /// </summary>
    public class RuntimeServiceProvider : IServiceProvider
    {
        [NotNull] private readonly Control _control;

        public RuntimeServiceProvider([NotNull] Control control)
        {
            _control = control;
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(_control) ? _control : _control.Site?.GetService(serviceType);
        }
    }
}
