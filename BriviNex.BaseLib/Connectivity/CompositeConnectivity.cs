using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Navigation.Internal;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// A connectivity made of the connectivities that are included in it: each point goes to the
    /// first included connectivity that handles it. Its address space is the union of theirs.
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.ConnectivityBaseToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    [ProvideProperty("IsIncluded", typeof(IConnectivity))]
    public class CompositeConnectivity : ConnectivityBase, IExtenderProvider, IAddressSpaceService
    {
        [NotNull] private readonly List<IConnectivity> _connectivities = new List<IConnectivity>();

        /// <summary>
        /// The service that gave each top node, as the last browse of the top nodes found it.
        /// </summary>
        [NotNull] private readonly Dictionary<INavigableNode, IAddressSpaceService> _topNodeServices = new Dictionary<INavigableNode, IAddressSpaceService>();

        public CompositeConnectivity()
        {
        }

        public CompositeConnectivity([NotNull] IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The included connectivities, in the order of their inclusion.
        /// </summary>
        [NotNull]
        public IList<IConnectivity> Connectivities => _connectivities;

        public bool CanExtend(object extendee)
        {
            return extendee is IConnectivity && extendee != this;
        }

        [DefaultValue(false)]
        public bool GetIsIncluded([NotNull] IConnectivity connectivity)
        {
            return _connectivities.Contains(connectivity);
        }

        public void SetIsIncluded([NotNull] IConnectivity connectivity, bool value)
        {
            if (!value)
                _connectivities.Remove(connectivity);
            else if (!_connectivities.Contains(connectivity))
                _connectivities.Add(connectivity);
        }

        public override IDisposable SubscribePoint(object point, object parameters, EventHandler<PointValueChangedEventArgs> handler)
        {
            return _connectivities
                .Select(connectivity => connectivity.GetService(typeof(ISubscribePointService)) as ISubscribePointService)
                .Select(service => service?.SubscribePoint(point, parameters, handler))
                .FirstOrDefault(subscription => subscription != null);
        }

        /// <summary>
        /// The top nodes of each included connectivity's address space; the children of a node are
        /// asked of the service that gave its top node.
        /// </summary>
        public IEnumerable<INavigableNode> BrowseChildren(INavigableNode parent)
        {
            if (parent == null)
            {
                _topNodeServices.Clear();
                var topNodes = new List<INavigableNode>();
                foreach (IConnectivity connectivity in _connectivities)
                {
                    if (!(connectivity.GetService(typeof(IAddressSpaceService)) is IAddressSpaceService service))
                        continue;
                    foreach (INavigableNode node in service.BrowseChildren(null))
                    {
                        topNodes.Add(node);
                        if (!_topNodeServices.ContainsKey(node))
                            _topNodeServices.Add(node, service);
                    }
                }
                return topNodes;
            }
            INavigableNode topNode = parent;
            while (topNode.Parent != null)
                topNode = topNode.Parent;
            if (!_topNodeServices.TryGetValue(topNode, out IAddressSpaceService topNodeService))
                throw new ArgumentException($"\"{topNode.DisplayName}\" is not a top node of the address space.", nameof(parent));
            return topNodeService.BrowseChildren(parent);
        }
    }
}
