using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Gives objects their bags of bindings, and brings the bindings online and offline: through
    /// <see cref="Online"/>, or when the events of <see cref="OnlineEventSource"/> and
    /// <see cref="OfflineEventSource"/> are raised (hooked at the end of the initialization).
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.BindingExtenderToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    [ProvideProperty("BindingBag", typeof(object))]
    public class BindingExtender : Component, IExtenderProvider, ISupportInitialize
    {
        [NotNull] private readonly Dictionary<object, BindingBag> _bindingBags = new Dictionary<object, BindingBag>();
        [NotNull] private readonly List<AbstractBinder> _binders = new List<AbstractBinder>();
        private bool _online;
        private bool _onlineDesign;

        public BindingExtender()
        {
        }

        public BindingExtender([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// The event that brings the bindings online.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource OnlineEventSource { get; } = new EventSource();

        /// <summary>
        /// The event that takes the bindings offline.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EventSource OfflineEventSource { get; } = new EventSource();

        /// <summary>
        /// Whether the bindings are online.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Online
        {
            get { return _online; }
            set
            {
                if (value == _online)
                    return;
                _online = value;
                foreach (AbstractBinder binder in _binders)
                {
                    if (value)
                        binder.BindOnline(Bindings);
                    else
                        binder.BindOffline();
                }
            }
        }

        /// <summary>
        /// Whether the bindings are online in a visual designer, which shows their values at design
        /// time; it sets <see cref="Online"/>.
        /// </summary>
        [Browsable(false)]
        [DesignOnly(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool OnlineDesign
        {
            get { return _onlineDesign; }
            set
            {
                _onlineDesign = value;
                Online = value;
            }
        }

        /// <summary>
        /// One bag of the bindings of all the bags.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingBag ComposedBindingBag => new BindingBag(Bindings.ToArray());

        /// <summary>
        /// The binders through which the bindings go online.
        /// </summary>
        [NotNull, ItemNotNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<IBindingProvider> BindingProviders => _binders;

        /// <summary>
        /// The bindings of all the bags.
        /// </summary>
        [NotNull]
        private IEnumerable<IAbstractBinding> Bindings => _bindingBags.Values.SelectMany(bag => bag.Bindings);

        public bool CanExtend(object extendee)
        {
            return extendee != this;
        }

        [CanBeNull]
        [DefaultValue(null)]
        public BindingBag GetBindingBag([NotNull] object extendee)
        {
            _bindingBags.TryGetValue(extendee, out BindingBag bindingBag);
            return bindingBag;
        }

        public void SetBindingBag([NotNull] object extendee, [CanBeNull] BindingBag bindingBag)
        {
            if (bindingBag == null)
                _bindingBags.Remove(extendee);
            else
                _bindingBags[extendee] = bindingBag;
        }

        public void BeginInit()
        {
            OnlineEventSource.Detach();
            OfflineEventSource.Detach();
        }

        public void EndInit()
        {
            OnlineEventSource.Attach((sender, e) => Online = true);
            OfflineEventSource.Attach((sender, e) => Online = false);
        }

        internal void AddBinder([NotNull] AbstractBinder binder)
        {
            _binders.Add(binder);
            if (Online)
                binder.BindOnline(Bindings);
        }

        /// <summary>
        /// Takes the binder out of this extender's binders (taking its bindings offline); the
        /// binder still names this extender.
        /// </summary>
        public void UnregisterBindingProvider([NotNull] IBindingProvider bindingProvider)
        {
            if (bindingProvider is AbstractBinder binder)
                RemoveBinder(binder);
        }

        internal void RemoveBinder([NotNull] AbstractBinder binder)
        {
            if (_binders.Remove(binder) && Online)
                binder.BindOffline();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Online = false;
                OnlineEventSource.Detach();
                OfflineEventSource.Detach();
            }
            base.Dispose(disposing);
        }
    }
}
