using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A binding that may belong to a group of bindings, e.g. those that are read together.
    /// </summary>
    public abstract class BindingBase : AbstractBinding
    {
        protected BindingBase()
        {
        }

        protected BindingBase([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The group; the binder's default group where null.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public AbstractBindingGroup BindingGroup { get; set; }
    }
}
