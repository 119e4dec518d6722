using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.Common;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Implementation of the UI service.
    /// </summary>
    /// <remarks>
    /// <para>This class implements the IUIService interface for use in hosts for .NET Framework
    /// designers, such as PropertyGrid.
    /// </para>
    /// </remarks>
    internal class UIService : IUIService, IWaitCursor
    {
        /// <summary>
        /// Singleton public member referring to the only instance of this class.
        /// </summary>
        [NotNull] public static readonly UIService Current = new UIService(new Form());

        /// <summary>
        /// For Current this is a newly created Form, which stays invisible until shown. Dialog
        /// owners are taken from it.
        /// </summary>
        [NotNull]
        private readonly Form _mainWindow;

        [NotNull]
        private readonly Hashtable _styles = new Hashtable();

        public UIService([NotNull] Form mainWindow)
        {
            _mainWindow = mainWindow;
            // DialogFont and HighlightColor are the Styles keys that Windows Forms designers read
            // from IUIService.
            _styles["DialogFont"] = Control.DefaultFont; 
            // Copies the highlight color as plain ARGB. The stored Color is no longer a system
            // color and does not follow later theme changes.
            _styles["HighlightColor"] = Color.FromArgb(
                SystemColors.Highlight.A,
                SystemColors.Highlight.R,
                SystemColors.Highlight.G,
                SystemColors.Highlight.B);
        }

        /// <summary>
        /// Returns a <b>IDictionary</b> stored in <b>UIService</b>
        /// </summary>
        public IDictionary Styles
        {
            // Returns the live table, so callers can add or change styles.
            get { return _styles; }
        }

        public bool CanShowComponentEditor(object component)
        {
            // No component editors are offered; ShowComponentEditor also returns false, so callers
            // use their own fallback.
            return false;
        }

        public IWin32Window GetDialogOwnerWindow()
        {
            return _mainWindow;
        }

        public void SetUIDirty()
        {
            // Do nothing
        }

        public bool ShowComponentEditor(object component, IWin32Window parent)
        {
            return false;
        }

        /// <summary>
        /// Raises the <see cref="M:System.Windows.Forms.Form.ShowDialog">ShowDialog</see> method on the given form,
        /// allowing for further customization before showing itself.
        /// </summary>
        /// <param name="form"><see cref="T:System.Windows.Forms.Form" /> to show as a dialog box.</param>
        /// <returns>
        /// One of the <see cref="T:System.Windows.Forms.DialogResult">DialogResult</see> values.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public DialogResult ShowDialog(Form form)
        {
            // A null form returns None without showing anything. The dialog is shown without
            // passing _mainWindow as owner.
            return (form?.ShowDialog()) ?? DialogResult.None;
        }

        /// <summary>
        /// Displays an error dialog box for the specified exception.
        /// </summary>
        /// <param name="ex">The <see cref="T:System.Exception" /> containing the error to display to the user.</param>
        /// <filterpriority>1</filterpriority>
        public void ShowError(Exception ex)
        {
            // A null exception shows an empty message.
            ShowError(ex?.Message ?? "");
        }

        /// <summary>
        /// Displays the given error message in the environment's typical error UI.
        /// </summary>
        /// <param name="message">The error message to display.</param>
        /// <filterpriority>1</filterpriority>
        public void ShowError(string message)
        {
            ErrorBox.ShowText(message ?? string.Empty);
        }

        /// <summary>
        /// Displays an error dialog box for the  specified system exception and shows the specified message.
        /// </summary>
        /// <param name="ex">The <see cref="T:System.Exception" /> to display.</param>
        /// <param name="message">The message to display.</param>
        /// <filterpriority>1</filterpriority>
        public void ShowError(Exception ex, string message)
        {
            // A null message becomes empty text, so the shown text then starts with a line break.
            // A null exception leaves only the message and the line break.
            ShowError(message + Environment.NewLine + ex?.Message);
        }

        /// <summary>
        /// Shows a dialog box that contains the specified text.
        /// </summary>
        /// <param name="message">The text to display in the dialog box.</param>
        /// <filterpriority>1</filterpriority>
        public void ShowMessage(string message)
        {
            // Shows an empty caption.
            ShowMessage(message, "");
        }

        /// <summary>
        /// Displays a dialog box with the specified text and caption.
        /// </summary>
        /// <param name="message">The text to display in the dialog box.</param>
        /// <param name="caption">The title text for the dialog box.</param>
        /// <filterpriority>1</filterpriority>
        public void ShowMessage(string message, string caption)
        {
            ShowMessage(message, caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Displays a dialog box with the specified text, caption, buttons, icon, and default button style.
        /// </summary>
        /// <returns>
        /// One of the <see cref="T:System.Windows.Forms.DialogResult" /> values.
        /// </returns>
        /// <param name="message">The text to display in the dialog box.</param>
        /// <param name="caption">The title text for the dialog box.</param>
        /// <param name="buttons">One of the <see cref="T:System.Windows.Forms.MessageBoxButtons" /> enumerated values that indicates which
        /// buttons to display in the message box.</param>
        /// <filterpriority>1</filterpriority>
        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, caption, buttons);
        }

        /// <summary>
        /// Shows the specified tool window to the user.
        /// </summary>
        /// <returns>
        /// Returns true if the tool window was successfully shown; otherwise, false.
        /// </returns>
        /// <param name="toolWindow">The <see cref="T:System.Guid" /> ID of the tool window.</param>
        /// <filterpriority>1</filterpriority>
        public bool ShowToolWindow(Guid toolWindow)
        {
            // No tool windows exist, so this is always false.
            return false;
        }

        /// <summary>
        /// Shows a small modal form with the message and an AppStarting cursor, runs the action on
        /// the UI thread, then closes. The caller is blocked until the action finishes.
        /// </summary>
        public void DoWithWaitCursor(Action action, string message)
        {
            using (var form = new Form())
            {
                form.Cursor = Cursors.AppStarting;
                form.ControlBox = false;
                form.ShowIcon = false;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.FormBorderStyle = FormBorderStyle.FixedSingle;
                // The 20-pixel padding frames the text; with AutoSize and GrowAndShrink the form
                // sizes itself to the label.
                var label = new Label
                {
                    Text = message,
                    AutoSize = true,
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Padding = new Padding(20),
                    Cursor = Cursors.AppStarting
                };
                form.Controls.Add(label);
                form.AutoSize = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                // Tag carries the action because the Load handler is a shared method.
                form.Tag = action;
                // Load posts the action with BeginInvoke, so it runs from the dialog's message
                // loop after the form is up rather than before it appears.
                form.Load += Form_Load;
                form.ShowDialog();
            }
        }

        [UsedImplicitly]
        private static void ClassInvariant()
        {
        }

        private void Form_Load([NotNull] object sender, [NotNull] EventArgs e)
        {
            var form = sender as Form;
            // The action runs on the dialog's own message loop, so the form does not repaint or
            // respond while it is busy.
            form?.BeginInvoke(new MethodInvoker(() =>
            {
                (form.Tag as Action)?.Invoke();
                // Closing ends ShowDialog in DoWithWaitCursor, after which the using block
                // disposes the form.
                form.Close();
            }));
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
