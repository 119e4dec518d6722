using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Licensing;
using BriviNex.BaseLib.Licensing.Extensions;
using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.UA.Forms.Browsing;

namespace BriviNex.EasyOpc.UA.Design
{
    /// <summary>
    /// Editor for UA endpoint descriptor. Lets the user browse for a host and an endpoint on it.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Instance of this class is instantiated by Visual Studio, which enables editing of the values in the design time.
    /// </para>
    /// <para>
    /// Requires access right = UIPermission(Window = AllWindows).
    /// </para>
    /// </remarks>
    [CLSCompliant(false)]
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    public class UAEndpointDescriptorEditor : CommonUITypeEditor, IDisposable
    {
        /// <summary>
        /// Destructor. Releases references to the parameters and other resources, if need be.
        /// </summary>
        ~UAEndpointDescriptorEditor()
        {
            // The finalizer passes false, so the managed dialog is not touched from the finalizer
            // thread.
            Dispose(false);
        }
        /// <summary>
        /// Releases references to the parameters and other resources, if need be.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Everything is released at this point, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the <see cref="GetEditStyle"/> method.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <param name="provider">
        /// A service provider object through which editing services can be obtained.
        /// </param>
        /// <param name="value">
        /// The object to edit the value of.
        /// </param>
        /// <returns>
        /// The edited new value.
        /// </returns>
        [System.Security.SecuritySafeCritical]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Only handling design-time here
            if (provider == null)
                return value;

            // Create dialog if needed
            if (_hostAndEndpointDialog == null)
            {
                // The dialog is created once per editor and reused, so its last selection carries
                // over to the next edit. InitializeDialog runs only here.
                _hostAndEndpointDialog = new UAHostAndEndpointDialog();
                InitializeDialog(_hostAndEndpointDialog);
            }

            // Copy the editing value to the dialog
            var editingValue = value as UAEndpointDescriptor;
            // Null or IsNull descriptors leave the dialog showing the endpoint from the previous
            // edit, not a blank one.
            if ((editingValue != null) && (! editingValue.IsNull))
                _hostAndEndpointDialog.EndpointDescriptor = editingValue;

            // Show the dialog
            if (_hostAndEndpointDialog.ShowDialog() != DialogResult.OK)
                return value;

            // Update the original value
            var updateValue = _hostAndEndpointDialog.EndpointDescriptor;
            // A cancelled dialog returned earlier, so only accepted choices reach RecentValues.
            // This value then feeds RecentValues.Host and the node editor's starting endpoint.
            RecentValues.EndpointDescriptor = updateValue;
            // The caller gets the dialog's own descriptor instance, while RecentValues keeps a
            // separate instance built from it.
            return updateValue;
        }

        /// <summary>
        /// Gets the editor style used by the <see cref="EditValue"/> method.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <returns>
        /// A <see cref="UITypeEditorEditStyle"/> value that indicates the style of editor used by
        /// the <see cref="EditValue"/> method.
        /// </returns>
        [System.Security.SecuritySafeCritical]
        public override UITypeEditorEditStyle GetEditStyle([CanBeNull] ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Releases references to the parameters and other resources, if need be.
        /// </summary>
        /// <param name="disposing">
        /// If true, explicit disposal is indicated, in which case the method also disposes of the <b>nested</b> objects.
        /// If false, non-explicit disposal is indicated, in which case the method must not explicitly dispose
        /// any nested objects.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, and the finalizer after an explicit Dispose,
            // do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Release the managed resources

                    _hostAndEndpointDialog?.Dispose();
                }

                // Release the unmanaged resources

                _disposed = true;
            }
        }

        /// <summary>
        /// Initializes the host-and-endpoint browse dialog.
        /// </summary>
        /// <param name="hostAndEndpointDialog">
        /// Dialog that is to be initialized.
        /// </param>
        protected virtual void InitializeDialog([NotNull] UAHostAndEndpointDialog hostAndEndpointDialog)
        {
            // Argument checking
            Always.RequiresNotNull(hostAndEndpointDialog, nameof(hostAndEndpointDialog));

            // Licensing
            hostAndEndpointDialog.Site = new LicensingSite(hostAndEndpointDialog, LicensingContext.Empty.AddContextType(this.GetStaticType()));
        }

        /// <summary>
        /// True if this instance is already on its way to get disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Host-and-endpoint browse dialog. Lazy-loaded.
        /// </summary>
        [CanBeNull]
        private UAHostAndEndpointDialog _hostAndEndpointDialog;
    }
}
