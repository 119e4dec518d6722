using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// Brings point bindings online: it subscribes their points through its connectivity.
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.BinderBaseToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    public class PointBinder : BinderBase
    {
        [NotNull] private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public PointBinder()
        {
            DefaultBindingGroup = new PointBindingGroup();
        }

        public PointBinder([NotNull] IContainer container)
            : base(container)
        {
            DefaultBindingGroup = new PointBindingGroup();
        }

        /// <summary>
        /// The groups that the bindings of this binder may be put in.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<PointBindingGroup> BindingGroups { get; } = new Collection<PointBindingGroup>();

        /// <summary>
        /// The connectivity that the points are subscribed through.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public IConnectivity Connectivity { get; set; }

        protected internal override void BindOnline(IEnumerable<IAbstractBinding> bindings)
        {
            var service = Connectivity?.GetService(typeof(ISubscribePointService)) as ISubscribePointService;
            if (service == null)
                return;
            foreach (PointBinding binding in bindings.OfType<PointBinding>().Where(b => b.Point != null))
            {
                // A point that the connectivity does not handle stays unbound.
                IDisposable subscription = service.SubscribePoint(binding.Point, null, binding.OnPointValueChanged);
                if (subscription != null)
                    _subscriptions.Add(subscription);
            }
        }

        protected internal override void BindOffline()
        {
            foreach (IDisposable subscription in _subscriptions)
                subscription.Dispose();
            _subscriptions.Clear();
        }
    }
}
