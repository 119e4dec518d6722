/*
 * Hosts a live point data view and adds rows to it in two ways: the single point in an attached
 * point editor (the AddRow command) or the points picked in a multi-select browse dialog (the
 * BulkAdd command). Each new row is built from the point and the subscribe parameters that the
 * attached parameters editor gives for that point's type. Read and write parameters come from the
 * same editor whenever the view asks for them. Setting Connectivity passes it to the view and
 * picks the browse service the dialog uses. Both editor properties must be set before either
 * command becomes enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.BaseLib.Forms.Connectivity.Data;
using BriviNex.BaseLib.Internal;
using BriviNex.BaseLib.Utilities.Internal;

namespace ConnectivityExplorer
{
    public partial class LivePointDataPageControl : UserControl
    {
        public LivePointDataPageControl()
        {
            this.InitializeComponent();

            // Hands the view's request for row context menu items to this control's
            // CreateRowContextMenuItems event. The row definition goes in as the argument, and
            // what the handlers return becomes the view's result.
            this.livePointDataView.CreateRowContextMenuItems += (sender, args) =>
                                                               args.Result = FunctionEventArgs.Invoke(this, this.CreateRowContextMenuItems, args.Argument1);
        }

        #region Connectivity

        /// <summary>
        /// Taken from the connectivity in EnterConnectivity. It is null when that connectivity
        /// offers no browse service, and BulkAdd checks this field to decide whether it is enabled.
        /// </summary>
        private IBrowsePointService _browsePointService;
        private IConnectivity _connectivity;

        [DefaultValue(null)]
        public IConnectivity Connectivity
        {
            get { return this._connectivity; }
            set
            {
                IConnectivity oldConnectivity = this._connectivity;
                // Assigning the same instance again returns here, so the view is not reconnected.
                if (value == oldConnectivity)
                    return;
                // Leave runs while the field still holds the old value, and Enter runs after the
                // new value is stored. Setting null therefore only leaves, and replacing null only
                // enters.
                this.OnConnectivityChanging(value);
                this._connectivity = value;
                this.OnConnectivityChanged(oldConnectivity);
            }
        }

        private void OnConnectivityChanging(IConnectivity newValue)
        {
            if (this._connectivity != null)
            {
                this.LeaveConnectivity();
            }
        }

        private void OnConnectivityChanged(IConnectivity oldValue)
        {
            if (this._connectivity != null)
            {
                this.EnterConnectivity();
            }
        }

        private void EnterConnectivity()
        {
            // We want to avoid deserializing twice, so switch first the off-line and back on.
            bool oldOnline = this.livePointDataView.Online;
            this.livePointDataView.Online = false;
            this.livePointDataView.Connectivity = this._connectivity;
            // Putting back the earlier state means a view that was online goes online again
            // against the new connectivity.
            this.livePointDataView.Online = oldOnline;

            // Make stuff browsing-capable if supported
            this._browsePointService = this._connectivity.GetService<IBrowsePointService>();
            // Without a service the dialog uses the library default. BulkAdd still stays disabled,
            // because it checks the field and not the dialog.
            this.pointBrowseDialog.BrowsePointService = this._browsePointService ?? PointBrowseDialog.DefaultBrowsePointService;
        }

        private void LeaveConnectivity()
        {
        }

        #endregion


        #region Data Context Menu Items

        [Description("Creates the row data context menu items.")]
        [DisplayName("Create Row Data Context Menu Items")]
        [field: NonSerialized]
        public event EventHandler<FunctionEventArgs<PointDataRowDefinition, IEnumerable<ToolStripItem>>> CreateRowContextMenuItems;

        #endregion


        #region Point Operations

        private PointDataRowDefinition AddPoint(object point)
        {
            PointDataRowDefinition dataRowDefinition = this.MakePointDataRowDefinition(point);
            this.livePointDataView.DataRowDefinitionCollection.Add(dataRowDefinition);
            return dataRowDefinition;
        }

        /// <summary>
        /// Needs both editors attached and a point type chosen in the point editor.
        /// </summary>
        [UICheckCommandEnabled("AddRow")]
        private bool EnableAddRow()
        {
            return
                this.PointEditorControl != null &&
                this.PointEditorControl.PointType != null &&
                this.ParametersEditorPageControl != null;
        }

        [UIExecuteCommand("AddRow")]
        private void ExecuteAddRow()
        {
            // Condition
            if (!this.EnableAddRow())
            {
                return;
            }

            // Validate
            if (!this.PointEditorControl.ValidateChildren() || !this.ParametersEditorPageControl.ValidateChildren())
            {
                // If either editor fails validation, the command stops before the point is read,
                // so no row is added.
                return;
            }

            // Update the point from editor
            this.PointEditorControl.UpdatePoint();

            // Get point
            object point = this.PointEditorControl.Point;

            // Add a row
            PointDataRowDefinition dataRowDefinition = this.AddPoint(point);

            // Select it and scroll to it
            this.livePointDataView.SelectSingleDataRow(dataRowDefinition);
            // The new row is selected on its own and scrolled into view, so the user sees what was
            // just added.
            this.livePointDataView.ScrollToDataRow(dataRowDefinition);
        }

        #endregion

        #region Bulk actions

        [UICheckCommandEnabled("BulkAdd")]
        private bool EnableBulkAdd()
        {
            // Unlike AddRow, this does not need a point type, but it does need a browse service
            // from the current connectivity.
            return
                this._browsePointService != null &&
                this.ParametersEditorPageControl != null &&
                this.PointEditorControl != null;
        }

        [UIExecuteCommand("BulkAdd")]
        private void ExecuteBulkAdd()
        {
            // Condition
            if (!this.EnableBulkAdd())
            {
                return;
            }

            this.PointEditorControl.UpdatePoint();
            // The dialog opens at the editor's point, which was just refreshed by UpdatePoint. The
            // old selection is cleared so earlier picks are not added again.
            this.pointBrowseDialog.CurrentPoint = this.PointEditorControl.Point;
            this.pointBrowseDialog.SelectionPoints.Clear();
            // Cancelling or closing the dialog adds nothing.
            if (this.pointBrowseDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Each selected point becomes its own row with subscribe parameters for that point's
            // type, and all the rows are added in one AddRange call.
            this.livePointDataView.DataRowDefinitionCollection.AddRange(this.pointBrowseDialog.SelectionPoints.Select(this.MakePointDataRowDefinition).ToList());
        }

        #endregion

        #region Data Row Definitions

        /// <summary>
        /// The point and the subscribe parameters are passed through ObjectUtilities.Clone before
        /// they go into the row's source descriptor. The parameters are looked up by the point's
        /// runtime type, so in a bulk add, two points of different types can get different
        /// parameters.
        /// </summary>
        private PointDataRowDefinition MakePointDataRowDefinition(object point)
        {
            var pointCopy = ObjectUtilities.Clone(point);
            var parametersCopy = ObjectUtilities.Clone(this.ParametersEditorPageControl.GetSubscribeParameters(point.GetType()));
            return new PointDataRowDefinition(new PointSourceDescriptor(pointCopy, parametersCopy));
        }

        private void livePointDataView_ReadParametersNeeded(object sender, ParametersNeededEventArgs e)
        {
            // The parameters are fetched on each request, keyed by the runtime type of the row's
            // point. Reads therefore use what the editor holds at that moment, not what it held
            // when the row was created.
            Type pointType = e.PointSourceDescriptor.Point.GetType();
            object parameters = this.ParametersEditorPageControl.GetReadParameters(pointType);

            // Update event args
            e.Parameters = parameters;
        }

        private void livePointDataView_WriteParametersNeeded(object sender, ParametersNeededEventArgs e)
        {
            Type pointType = e.PointSourceDescriptor.Point.GetType();
            object parameters = this.ParametersEditorPageControl.GetWriteParameters(pointType);

            // Update event args
            e.Parameters = parameters;
        }

        #endregion

        /// <summary>
        /// Supplies subscribe, read and write parameters. Row creation and the view's parameter
        /// requests depend on it being set.
        /// </summary>
        [DefaultValue(null)]
        public ParametersEditorPageControl ParametersEditorPageControl
        {
            get;
            set;
        }

        [DefaultValue(null)]
        public PointEditorControl PointEditorControl
        {
            get;
            set;
        }

        public bool QueryClose()
        {
            return this.livePointDataView.SaveIfNeeded();
        }
    }
}
