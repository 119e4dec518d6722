using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// A modal box with an icon, a read-only text and an OK button; the boxes of this namespace
    /// show their texts in it.
    /// </summary>
    internal sealed class TextForm : Form
    {
        private TextForm([NotNull] string caption, [NotNull] string text, [NotNull] Icon icon)
        {
            Text = caption;
            ClientSize = new Size(440, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(353, 145), Size = new Size(75, 23) };
            Controls.Add(new PictureBox { Image = icon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) });
            Controls.Add(new TextBox
            {
                Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n"),
                Multiline = true,
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(56, 12),
                Size = new Size(372, 120),
            });
            Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = okButton;
            ActiveControl = okButton;
        }

        /// <summary>
        /// Shows the box and returns when the user closes it.
        /// </summary>
        public static void ShowText([NotNull] string caption, [NotNull] string text, [NotNull] Icon icon)
        {
            using (var form = new TextForm(caption, text, icon))
            {
                form.ShowDialog();
            }
        }
    }
}
