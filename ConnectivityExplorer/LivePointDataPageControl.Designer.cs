namespace ConnectivityExplorer
{
    partial class LivePointDataPageControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.livePointDataView = new BriviNex.BaseLib.Forms.Connectivity.Data.LivePointDataView();
            this.uiCommandTarget = new BriviNex.BaseLib.Forms.CommandRouting.UICommandTarget(this.components);
            this.pointBrowseDialog = new BriviNex.BaseLib.Forms.Connectivity.Browsing.PointBrowseDialog(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.livePointDataView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointBrowseDialog)).BeginInit();
            this.SuspendLayout();
            // 
            // livePointDataView
            // 
            this.livePointDataView.CopyDataAsDynamic = global::ConnectivityExplorer.Properties.Settings.Default.CopyDataAsDynamic;
            this.livePointDataView.CopyInExcelFormat = global::ConnectivityExplorer.Properties.Settings.Default.CopyInExcelFormat;
            this.livePointDataView.DataBindings.Add(new System.Windows.Forms.Binding("CopyDataAsDynamic", global::ConnectivityExplorer.Properties.Settings.Default, "CopyDataAsDynamic", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.livePointDataView.DataBindings.Add(new System.Windows.Forms.Binding("CopyInExcelFormat", global::ConnectivityExplorer.Properties.Settings.Default, "CopyInExcelFormat", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.livePointDataView.DataBindings.Add(new System.Windows.Forms.Binding("UseRtdFriendlyFormat", global::ConnectivityExplorer.Properties.Settings.Default, "UseRtdFriendlyFormat", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.livePointDataView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.livePointDataView.Location = new System.Drawing.Point(0, 0);
            this.livePointDataView.Margin = new System.Windows.Forms.Padding(0);
            this.livePointDataView.Name = "livePointDataView";
            this.livePointDataView.Size = new System.Drawing.Size(1204, 467);
            this.livePointDataView.TabIndex = 1;
            this.livePointDataView.UseRtdFriendlyFormat = global::ConnectivityExplorer.Properties.Settings.Default.UseRtdFriendlyFormat;
            this.livePointDataView.ReadParametersNeeded += new System.EventHandler<BriviNex.BaseLib.Forms.Connectivity.Data.ParametersNeededEventArgs>(this.livePointDataView_ReadParametersNeeded);
            this.livePointDataView.WriteParametersNeeded += new System.EventHandler<BriviNex.BaseLib.Forms.Connectivity.Data.ParametersNeededEventArgs>(this.livePointDataView_WriteParametersNeeded);
            // 
            // pointBrowseDialog
            // 
            this.pointBrowseDialog.Mode.MultiSelect = true;
            this.pointBrowseDialog.SizeFactor = new System.Drawing.SizeF(1.414214F, 1.414214F);
            // 
            // uiCommandTarget
            // 
            this.uiCommandTarget.ContainerControl = this;
            this.uiCommandTarget.ObservableControl = this;
            // 
            // LivePointDataPageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.livePointDataView);
            this.Name = "LivePointDataPageControl";
            this.Size = new System.Drawing.Size(1204, 467);
            ((System.ComponentModel.ISupportInitialize)(this.livePointDataView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pointBrowseDialog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BriviNex.BaseLib.Forms.Connectivity.Data.LivePointDataView livePointDataView;
        private BriviNex.BaseLib.Forms.Connectivity.Browsing.PointBrowseDialog pointBrowseDialog;
        private BriviNex.BaseLib.Forms.CommandRouting.UICommandTarget uiCommandTarget;
    }
}
