using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A binder whose bindings may be put in groups.
    /// </summary>
    public abstract class BinderBase : AbstractBinder
    {
        protected BinderBase()
        {
        }

        protected BinderBase([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The group of the bindings that name none.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AbstractBindingGroup DefaultBindingGroup { get; set; }
    }
}
