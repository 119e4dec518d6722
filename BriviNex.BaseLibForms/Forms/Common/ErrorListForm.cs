/*
 * Lists exceptions in a modal form: setting Exceptions wraps each non-null one in an item whose
 * list text is its message, and selecting an item shows the exception's full text below. The
 * layout is recomputed on each Layout event, so the list and the details box share the height that
 * the label and OK button leave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// A modal box that lists errors, one a line, with the selected error's details below.
    /// </summary>
    public class ErrorListForm : Form
    {
        /// <summary>
        /// With IntegralHeight off, the list takes exactly the height the layout gives it rather
        /// than one rounded down to whole rows.
        /// </summary>
        [NotNull] private readonly ListBox _listBox = new ListBox { IntegralHeight = false };
        [NotNull] private readonly TextBox _detailsBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public ErrorListForm()
        {
            Text = "Errors";
            ClientSize = new Size(480, 320);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            // The label is found by its name by those who give it their own text.
            var label = new Label { Name = "label1", Text = "The following errors occurred:", AutoSize = true, Location = new Point(12, 9) };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23) };
            Controls.Add(label);
            Controls.Add(_listBox);
            Controls.Add(_detailsBox);
            Controls.Add(okButton);
            // The one button is both accept and cancel, so Enter and Esc both close the form with
            // OK.
            AcceptButton = okButton;
            CancelButton = okButton;
            // The details box shows the whole ToString of the exception, or is emptied when
            // nothing is selected.
            _listBox.SelectedIndexChanged += (sender, e) =>
                _detailsBox.Text = (_listBox.SelectedItem as ErrorItem)?.Exception.ToString() ?? "";
            Layout += (sender, e) =>
            {
                int width = ClientSize.Width - 24;
                // At the default 480x320 client size, the width is 456 and listHeight is 118, so
                // the details box starts at 152 and is 127 high, ending at 279 above the button at
                // 285.
                int listHeight = (ClientSize.Height - 84) / 2;
                _listBox.SetBounds(12, 28, width, listHeight);
                _detailsBox.SetBounds(12, 34 + listHeight, width, ClientSize.Height - 75 - listHeight);
                okButton.Location = new Point(ClientSize.Width - 87, ClientSize.Height - 35);
            };
        }

        /// <summary>
        /// The errors listed; the first is selected.
        /// </summary>
        [NotNull]
        public IEnumerable<Exception> Exceptions
        {
            // The getter returns an array snapshot, not a live view of the list.
            get { return _listBox.Items.Cast<ErrorItem>().Select(item => item.Exception).ToArray(); }
            set
            {
                _listBox.Items.Clear();
                // Null entries are skipped, though the sequence itself must not be null.
                _listBox.Items.AddRange(value.Where(exception => exception != null).Select(exception => (object)new ErrorItem(exception)).ToArray());
                if (_listBox.Items.Count > 0)
                    _listBox.SelectedIndex = 0;
            }
        }

        private sealed class ErrorItem
        {
            public ErrorItem([NotNull] Exception exception)
            {
                Exception = exception;
            }

            [NotNull]
            public Exception Exception { get; }

            /// <summary>
            /// The list box draws each item by its ToString, so each line shows only the message.
            /// </summary>
            public override string ToString()
            {
                return Exception.Message;
            }
        }
    }
}
