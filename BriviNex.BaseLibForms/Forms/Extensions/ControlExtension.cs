using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Extensions
{
    public static class ControlExtension
    {
        /// <summary>
        /// Shows the control in a modal dialog, with a button for each of the results. The control
        /// is taken out of the dialog when it closes, and is left to the caller.
        /// </summary>
        /// <param name="owner">The window that owns the dialog; null for none.</param>
        /// <param name="defaultResult">The result of the button that Enter presses.</param>
        /// <returns>The result of the button pressed; Cancel where the dialog is closed otherwise.</returns>
        public static DialogResult ShowInDialog([NotNull] this Control control, [CanBeNull] IWin32Window owner, [CanBeNull] string caption,
            [NotNull] DialogResult[] buttonResults, DialogResult defaultResult)
        {
            using (var form = new Form())
            {
                form.Text = caption;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                foreach (DialogResult result in buttonResults.Reverse())
                {
                    var button = new Button { Text = result.ToString(), DialogResult = result };
                    buttonsPanel.Controls.Add(button);
                    if (result == defaultResult)
                        form.AcceptButton = button;
                    if (result == DialogResult.Cancel)
                        form.CancelButton = button;
                }
                form.ClientSize = new Size(control.Width, control.Height + buttonsPanel.GetPreferredSize(Size.Empty).Height);
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Controls.Add(buttonsPanel);
                try
                {
                    return form.ShowDialog(owner);
                }
                finally
                {
                    form.Controls.Remove(control);
                }
            }
        }
    }
}
