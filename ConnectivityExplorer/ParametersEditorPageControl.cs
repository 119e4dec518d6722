/*
 * Shows, in three property grids, the subscribe, read and write parameter objects for the chosen
 * connectivity and point type, and hands the same objects to callers of the three getters. Setting
 * either the connectivity or the point type refreshes all three grids through ShowParameters, in
 * whichever order they are set. The objects come from the connectivity's IPointParametersService
 * and are cached, so edits made in a grid live on in the cached object that later getters return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace ConnectivityExplorer
{
    /// <summary>
    /// Edits the parameters of subscribing, reading and writing the points of a type. The
    /// connectivity makes them, for each point type when it is first asked for, and they are kept
    /// for later.
    /// </summary>
    public class ParametersEditorPageControl : UserControl
    {
        /// <summary>
        /// Cache keyed by connectivity, point type and kind ("Subscribe", "Read" or "Write"); e.g.
        /// setting the connectivity to A with type T, then to B, then back to A shows the same
        /// three objects for A and T, edits kept.
        /// </summary>
        [NotNull] private readonly Dictionary<Tuple<IConnectivity, Type, string>, object> _parameters =
            new Dictionary<Tuple<IConnectivity, Type, string>, object>();
        [NotNull] private readonly PropertyGrid _subscribePropertyGrid;
        [NotNull] private readonly PropertyGrid _readPropertyGrid;
        [NotNull] private readonly PropertyGrid _writePropertyGrid;
        [CanBeNull] private IConnectivity _connectivity;
        [CanBeNull] private Type _pointType;

        public ParametersEditorPageControl()
        {
            _subscribePropertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            _readPropertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            _writePropertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
            var tabControl = new TabControl { Dock = DockStyle.Fill };
            tabControl.TabPages.Add(new TabPage("Subscribe") { Controls = { _subscribePropertyGrid } });
            tabControl.TabPages.Add(new TabPage("Read") { Controls = { _readPropertyGrid } });
            tabControl.TabPages.Add(new TabPage("Write") { Controls = { _writePropertyGrid } });
            Controls.Add(tabControl);
        }

        /// <summary>
        /// The connectivity whose parameters are edited.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public IConnectivity Connectivity
        {
            get { return _connectivity; }
            // Any value, null included, is taken and the grids are refreshed, even where it equals
            // the current one.
            set
            {
                _connectivity = value;
                ShowParameters();
            }
        }

        /// <summary>
        /// The type of the points whose parameters are shown.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public Type PointType
        {
            get { return _pointType; }
            set
            {
                _pointType = value;
                ShowParameters();
            }
        }

        [CanBeNull]
        public object GetSubscribeParameters([NotNull] Type pointType)
        {
            return GetParameters(pointType, "Subscribe", service => service.CreateSubscribeParameters(pointType));
        }

        [CanBeNull]
        public object GetReadParameters([NotNull] Type pointType)
        {
            return GetParameters(pointType, "Read", service => service.CreateReadParameters(pointType));
        }

        [CanBeNull]
        public object GetWriteParameters([NotNull] Type pointType)
        {
            return GetParameters(pointType, "Write", service => service.CreateWriteParameters(pointType));
        }

        /// <returns>The parameters of the kind for the point type, made by the connectivity when first
        /// asked for; null where the connectivity makes none.</returns>
        [CanBeNull]
        private object GetParameters([NotNull] Type pointType, [NotNull] string kind, [NotNull] Func<IPointParametersService, object> create)
        {
            // No connectivity, or one that offers no parameters service, gives null without
            // touching the cache.
            if (!(_connectivity?.GetService(typeof(IPointParametersService)) is IPointParametersService service))
                return null;
            var key = Tuple.Create(_connectivity, pointType, kind);
            // A null from the factory is stored too, so a type the connectivity makes no
            // parameters for is asked about only once per kind.
            if (!_parameters.TryGetValue(key, out object parameters))
                _parameters.Add(key, parameters = create(service));
            return parameters;
        }

        private void ShowParameters()
        {
            // With no point type the grids are cleared without asking the connectivity; with no
            // connectivity the getters give null and the grids are cleared as well.
            _subscribePropertyGrid.SelectedObject = _pointType == null ? null : GetSubscribeParameters(_pointType);
            _readPropertyGrid.SelectedObject = _pointType == null ? null : GetReadParameters(_pointType);
            _writePropertyGrid.SelectedObject = _pointType == null ? null : GetWriteParameters(_pointType);
        }
    }
}
