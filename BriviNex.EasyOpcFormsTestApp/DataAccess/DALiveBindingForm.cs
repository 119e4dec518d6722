/*
 * Builds one live binding in code. The connectivity serves points to a binder, the binder is tied
 * to a binding extender, and the extender holds a point binding that writes one item's Value into
 * a text box's Text. The form's Shown and FormClosing events are set as the extender's online and
 * offline events.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Navigation;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;

namespace BriviNex.EasyOpcFormsTestApp.DataAccess
{
    /// <summary>
    /// Shows one text box whose Text is bound to a DA item's Value through the DA connectivity
    /// alone. The bindings go online on Shown and offline on FormClosing.
    /// </summary>
    public class DALiveBindingForm : Form
    {
        /// <summary>
        /// Owns the connectivity and binding components, so disposing the form disposes them too.
        /// </summary>
        private readonly IContainer components = new Container();

        public DALiveBindingForm()
        {
            var daConnectivity1 = new DAConnectivity(components);
            var bindingExtender1 = new BindingExtender(components);
            // The binder needs both the extender, whose bindings it serves, and the connectivity
            // that reads the points.
            var pointBinder1 = new PointBinder(components) { BindingExtender = bindingExtender1, Connectivity = daConnectivity1 };
            var textBox1 = new TextBox { Location = new System.Drawing.Point(13, 13), Name = "textBox1" };
            var pointBinding1 = new PointBinding(components)
            {
                ArgumentsPath = "Value",
                Point = new DAItemPoint
                {
                    ServerDescriptor = new ServerDescriptor("opcda:BriviNex.KitServer.2"),
                    ItemDescriptor = new DAItemDescriptor("Demo.Ramp", new BrowsePath(new[] { "Demo", "Ramp" })),
                },
            };
            // ArgumentsPath takes Value out of what the point delivers, and this target writes it
            // to textBox1.Text.
            pointBinding1.ValueTarget.TargetComponent = textBox1;
            pointBinding1.ValueTarget.TargetPath = "Text";

            ((ISupportInitialize)bindingExtender1).BeginInit();
            // Between BeginInit and EndInit the extender receives its event sources and binding
            // bag as one initialization.
            bindingExtender1.OnlineEventSource.SourceComponent = this;
            bindingExtender1.OnlineEventSource.SourcePath = "Shown";
            bindingExtender1.OfflineEventSource.SourceComponent = this;
            bindingExtender1.OfflineEventSource.SourcePath = "FormClosing";
            // The bag attaches the binding to textBox1 in the extender.
            bindingExtender1.SetBindingBag(textBox1, new BindingBag(new IAbstractBinding[] { pointBinding1 }));
            ((ISupportInitialize)bindingExtender1).EndInit();

            Text = "DA Live Binding";
            ClientSize = new System.Drawing.Size(284, 262);
            Controls.Add(textBox1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
