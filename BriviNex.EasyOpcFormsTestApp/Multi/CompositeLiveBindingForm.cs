/*
 * Shows a text box whose Text is live-bound to the DA item "Demo.Ramp" through a composite
 * connectivity that includes both a UA and a DA connectivity. The binding extender goes online
 * when the form raises Shown and offline on FormClosing. While online, the point binding writes
 * the item's Value argument into the text box.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;

namespace BriviNex.EasyOpcFormsTestApp.Multi
{
    public class CompositeLiveBindingForm : Form
    {
        /// <summary>
        /// Container handed to every designer-created connectivity and binding component; it is
        /// disposed with the form only when disposing is true.
        /// </summary>
        private IContainer components;

        public CompositeLiveBindingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            BriviNex.EasyOpc.DataAccess.Connectivity.DAItemPoint daItemPoint1 = new BriviNex.EasyOpc.DataAccess.Connectivity.DAItemPoint();
            this.compositeConnectivity1 = new BriviNex.BaseLib.Connectivity.CompositeConnectivity(this.components);
            this.uaConnectivity1 = new BriviNex.EasyOpc.UA.Connectivity.UAConnectivity(this.components);
            this.daConnectivity1 = new BriviNex.EasyOpc.DataAccess.Connectivity.DAConnectivity(this.components);
            this.pointBinder1 = new BriviNex.BaseLib.LiveBinding.PointBinder(this.components);
            this.bindingExtender1 = new BriviNex.BaseLib.LiveBinding.BindingExtender(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.pointBinding1 = new BriviNex.BaseLib.LiveBinding.PointBinding(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uaConnectivity1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daConnectivity1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingExtender1)).BeginInit();
            this.SuspendLayout();
            // 
            // compositeConnectivity1
            // 
            this.compositeConnectivity1.SetIsIncluded(this.uaConnectivity1, true);
            this.compositeConnectivity1.SetIsIncluded(this.daConnectivity1, true);
            // 
            // pointBinder1
            // 
            this.pointBinder1.BindingExtender = this.bindingExtender1;
            this.pointBinder1.Connectivity = this.compositeConnectivity1;
            // 
            // bindingExtender1
            // 
            this.bindingExtender1.OfflineEventSource.SourceComponent = this;
            this.bindingExtender1.OfflineEventSource.SourcePath = "FormClosing";
            this.bindingExtender1.OnlineEventSource.SourceComponent = this;
            this.bindingExtender1.OnlineEventSource.SourcePath = "Shown";
            this.bindingExtender1.SetBindingBag(this.textBox1, new BriviNex.BaseLib.LiveBinding.BindingBag(new BriviNex.BaseLib.LiveBinding.IAbstractBinding[] {
            this.pointBinding1}));
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(13, 13);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 20);
            this.textBox1.TabIndex = 0;
            // 
            // pointBinding1
            // 
            this.pointBinding1.ArgumentsPath = "Value";
            daItemPoint1.ItemDescriptor = new BriviNex.EasyOpc.DataAccess.DAItemDescriptor("Demo.Ramp", new BriviNex.BaseLib.Navigation.BrowsePath(new string[] {
            "Demo",
            "Ramp"}));
            daItemPoint1.ServerDescriptor = new BriviNex.EasyOpc.ServerDescriptor("opcda:BriviNex.KitServer.2/%7Bc8a12f17-1e03-401e-b53d-6c654dd576da%7D");
            this.pointBinding1.Point = daItemPoint1;
            this.pointBinding1.ValueTarget.TargetComponent = this.textBox1;
            this.pointBinding1.ValueTarget.TargetPath = "Text";
            // 
            // CompositeLiveBindingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.textBox1);
            this.Name = "CompositeLiveBindingForm";
            this.Text = "CompositeLiveBindingForm";
            ((System.ComponentModel.ISupportInitialize)(this.uaConnectivity1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daConnectivity1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingExtender1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private BriviNex.BaseLib.Connectivity.CompositeConnectivity compositeConnectivity1;
        private BriviNex.BaseLib.LiveBinding.PointBinder pointBinder1;
        private BriviNex.BaseLib.LiveBinding.BindingExtender bindingExtender1;
        private BriviNex.EasyOpc.UA.Connectivity.UAConnectivity uaConnectivity1;
        private BriviNex.EasyOpc.DataAccess.Connectivity.DAConnectivity daConnectivity1;
        private System.Windows.Forms.TextBox textBox1;
        private BriviNex.BaseLib.LiveBinding.PointBinding pointBinding1;
    }
}
