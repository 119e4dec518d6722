using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// The bottom of the forms that choose an element of a server: the server's error at the left,
    /// and OK (enabled once an element is chosen) and Cancel at the right.
    /// </summary>
    internal static class ChooseFormButtons
    {
        /// <summary>
        /// Adds them to the form, after its other controls, so that they are docked first.
        /// </summary>
        /// <returns>The OK button, disabled.</returns>
        [NotNull]
        public static Button Add([NotNull] Form form, [NotNull] out Label errorLabel)
        {
            errorLabel = new Label { Dock = DockStyle.Fill, ForeColor = Color.Red, TextAlign = ContentAlignment.MiddleLeft };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottomPanel.Controls.Add(errorLabel);
            bottomPanel.Controls.Add(okButton);
            bottomPanel.Controls.Add(cancelButton);
            form.Controls.Add(bottomPanel);
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
            return okButton;
        }
    }
}
