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
    /// Editor for a string property that holds an endpoint URL. Lets the user browse for the endpoint
    /// and returns its URL as a string.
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
    public class EndpointUrlStringEditor : CommonUITypeEditor, IDisposable
    {
        /// <summary>
        /// Destructor. Releases references to the parameters and other resources, if need be.
        /// </summary>
        ~EndpointUrlStringEditor()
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
        /// Edits the specified object's value using the editor style indicated by the <see cref="GetEditStyle" /> method.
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
            if (_endpointDialog == null)
            {
                // The dialog is created once per editor and reused across edits. InitializeDialog
                // runs only here, right after creation.
                _endpointDialog = new UAEndpointDialog();
                InitializeDialog(_endpointDialog);
            }

            // Prepare dialog to be shown -- Host
            var host = RecentValues.Host;
            // A DiscoveryHost or Host property reachable through the provider may replace the
            // recent host passed by ref.
            DesignUtilities.FindPropertyValueInContext(provider, new[] { "DiscoveryHost", "Host" }, ref host);
            // A null host leaves the discovery host from the previous edit in place, because the
            // dialog is reused.
            if (host != null)
                _endpointDialog.DiscoveryHost = host;

            // Copy the editing value to the dialog
            var editingValue = value as string;
            // Null, empty or non-string values leave the dialog's descriptor from the previous
            // edit in place. A non-empty string becomes a descriptor through the explicit cast.
            if (!String.IsNullOrEmpty(editingValue))
                _endpointDialog.EndpointDescriptor = (UAEndpointDescriptor)editingValue;

            // Show the dialog
            if (_endpointDialog.ShowDialog() != DialogResult.OK)
                return value;

            // Update the original value
            var updatedValue = _endpointDialog.EndpointDescriptor;
            // Remembering the endpoint feeds RecentValues.Host and gives the node editor its
            // starting endpoint. A cancelled dialog returns the old value before this point and
            // leaves RecentValues unchanged.
            RecentValues.EndpointDescriptor = updatedValue;
            // The edited property is a string, so only the URL string is returned, not the
            // descriptor.
            return updatedValue.UrlString;
        }

        /// <summary>
        /// Gets the editor style used by the <see cref="EditValue" /> method.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <returns>
        /// A <see cref="UITypeEditorEditStyle"/> value that indicates the style of editor used by
        /// the <see cref="EditValue" /> method.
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

                    _endpointDialog?.Dispose();
                }

                // Release the unmanaged resources

                _disposed = true;
            }
        }

        /// <summary>
        /// Initializes the endpoint browse dialog.
        /// </summary>
        /// <param name="endpointDialog">
        /// Dialog that is to be initialized.
        /// </param>
        protected virtual void InitializeDialog([NotNull] UAEndpointDialog endpointDialog)
        {
            // Derived editors can override this to configure the dialog further. It runs once,
            // right after the dialog is created.
            Always.RequiresNotNull(endpointDialog, nameof(endpointDialog));

            // Licensing
            endpointDialog.Site = new LicensingSite(endpointDialog, LicensingContext.Empty.AddContextType(this.GetStaticType()));
        }

        /// <summary>
        /// True if this instance is already on its way to get disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Endpoint browse dialog. Lazy-loaded.
        /// </summary>
        [CanBeNull]
        private UAEndpointDialog _endpointDialog;
    }
}
