using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Brings the bindings of its kind online while its binding extender is online.
    /// </summary>
    public abstract class AbstractBinder : Component, IBindingProvider
    {
        [CanBeNull] private BindingExtender _bindingExtender;

        protected AbstractBinder()
        {
        }

        protected AbstractBinder([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// The binding extender whose bindings this binder brings online.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public BindingExtender BindingExtender
        {
            get { return _bindingExtender; }
            set
            {
                _bindingExtender?.RemoveBinder(this);
                _bindingExtender = value;
                _bindingExtender?.AddBinder(this);
            }
        }

        /// <summary>
        /// Brings the bindings of this binder's kind online.
        /// </summary>
        protected internal abstract void BindOnline([NotNull] IEnumerable<IAbstractBinding> bindings);

        /// <summary>
        /// Takes all the bindings that this binder brought online offline.
        /// </summary>
        protected internal abstract void BindOffline();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                BindingExtender = null;
            base.Dispose(disposing);
        }
    }
}
