/*
 * Fills a form with a point browse tree above a label, and updates the label after each selection
 * to name the picked point, or to nothing when no point is picked.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.EasyOpc.DataAccess.Connectivity;

namespace BriviNex.EasyOpcFormsTestApp.DataAccess
{
    /// <summary>
    /// Browses the OPC DA servers of this machine, their branches and items; the item picked is
    /// shown below the tree.
    /// </summary>
    public class DABrowseControlsForm : Form
    {
        /// <summary>
        /// Owns the DA connectivity given to the browse control, so that Dispose releases it with
        /// the form.
        /// </summary>
        private readonly IContainer components = new Container();

        public DABrowseControlsForm()
        {
            var pointBrowseControl1 = new PointBrowseControl { Dock = DockStyle.Fill, Name = "pointBrowseControl1" };
            var pickedLabel = new Label { Dock = DockStyle.Bottom, Height = 40, Name = "pickedLabel" };
            // A null SelectedPoint empties the label rather than leaving an earlier pick shown.
            pointBrowseControl1.AfterSelect += (sender, e) =>
                pickedLabel.Text = pointBrowseControl1.SelectedPoint == null ? "" : "Picked: " + pointBrowseControl1.SelectedPoint;
            pointBrowseControl1.BrowsePointService = new DAConnectivity(components);

            Text = "DA Browse Controls";
            ClientSize = new System.Drawing.Size(360, 400);
            // The Fill control is added before the Bottom label, so the label docks first and the
            // browse control takes the rest.
            Controls.Add(pointBrowseControl1);
            Controls.Add(pickedLabel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
