using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Forms.IdentityModel;
using BriviNex.BaseLib.IdentityModel.User;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// Provides a user interface editor for UserIdentity type.
    /// </summary>
    [CLSCompliant(false)]
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class UserIdentityEditor : CommonUITypeEditor, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Null until the first edit; owned by this editor and disposed with it.
        /// </summary>
        [CanBeNull]
        private UserIdentityDialog _userIdentityDialog;

        /// <summary>
        /// Finalize.
        /// </summary>
        ~UserIdentityEditor()
        {
            // A finalizer passes false so the dialog, a managed object that may already have been
            // finalized, is not touched.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The dialog is already released, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Edits the specified object's value using the editor provided by this method.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext" /> that can be used to gain additional context information.</param>
        /// <param name="provider"><see cref="IServiceProvider" /> object that can be used to obtain other services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object is not changed or if value is a null reference (Nothing in Visual Basic), the original value is returned.</returns>
        [SecuritySafeCritical]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
                return value;

            // Obtain dialog - delay its creation until it is really needed.
            var dialog = _userIdentityDialog;
            if (dialog == null)
            {
                dialog = NewDialog();
                // The dialog is cached and reused for every later edit, so NewDialog and
                // InitializeDialog run at most once per editor instance.
                _userIdentityDialog = dialog;

                // Runs only right after creation, not on each edit, so per-edit setup does not
                // belong in an override.
                InitializeDialog(dialog);
            }

            // Set the initial value for the dialog
            if (value is UserIdentity userIdentity)
                dialog.UserIdentity = userIdentity;

            // Show the dialog
            if (dialog.ShowDialog() != DialogResult.OK)
                return value;

            // Return the value as configured by the dialog
            return dialog.UserIdentity;
        }

        /// <summary>
        /// Gets the editing style supported by the editor type.  Override this method to indicate the editing style your editor type supports.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext" /> that can be used to gain additional context information.</param>
        /// <returns>An editing style of <see cref="UITypeEditorEditStyle.Modal" />.</returns>
        [SecuritySafeCritical]
        public override UITypeEditorEditStyle GetEditStyle([CanBeNull] ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The dialog exists only after the first EditValue call, so an editor that was
                    // never used has nothing to dispose here.
                    _userIdentityDialog?.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// This method is called upon creation of the dialog, upon the first use of the editor.
        /// Derived classes should override this method if they need to customize dialog, but without inheriting from it.
        /// </summary>
        protected virtual void InitializeDialog([NotNull] UserIdentityDialog userIdentityDialog)
        {
            Always.RequiresNotNull(userIdentityDialog, nameof(userIdentityDialog));

            // Nothing to do in the base implementation.
        }

        /// <summary>
        /// Creates a new instance of user identity dialog.
        /// Derived classes should override this method if they need to customize the dialog, by creating an instance of a different dialog class.
        /// </summary>
        /// <returns>The new dialog.</returns>
        [NotNull]
        protected virtual UserIdentityDialog NewDialog()
        {
            // The result is cached and must not be null.
            return new UserIdentityDialog();
        }
    }
}
