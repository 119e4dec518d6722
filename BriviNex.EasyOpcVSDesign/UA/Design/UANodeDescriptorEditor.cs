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
    /// Editor for UA node descriptor. Lets the user browse for a node on an endpoint.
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
    public class UANodeDescriptorEditor : CommonUITypeEditor, IDisposable
    {
        /// <summary>
        /// Destructor. Releases references to the parameters and other resources, if need be.
        /// </summary>
        ~UANodeDescriptorEditor()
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
            if (_dataDialog == null)
            {
                // The dialog is created once per editor and reused across edits. InitializeDialog
                // runs only here, right after creation.
                _dataDialog = new UADataDialog();
                InitializeDialog(_dataDialog);
            }

            // Prepare dialog to be shown -- EndpointDescriptor
            var endpointDescriptor = RecentValues.EndpointDescriptor;
            // An EndpointDescriptor or EndpointDescriptorTemplate property reachable through the
            // provider may replace the recent endpoint. Browsing then starts on the endpoint the
            // component already uses.
            DesignUtilities.FindPropertyValueInContext(provider, new[] { "EndpointDescriptor", "EndpointDescriptorTemplate" }, ref endpointDescriptor);
            // With no endpoint found, the dialog keeps the endpoint from its previous use.
            if (endpointDescriptor != null)
                _dataDialog.EndpointDescriptor = endpointDescriptor;

            // Copy the editing value to the dialog
            var editingValue = value as UANodeDescriptor;
            // Null or IsNull descriptors leave the node from the previous edit selected in the
            // reused dialog.
            if ((editingValue != null) && (! editingValue.IsNull))
                _dataDialog.NodeDescriptor = editingValue;

            // Show the dialog
            if (_dataDialog.ShowDialog() != DialogResult.OK)
                return value;

            // Update the original value
            var updatedValue = _dataDialog.NodeDescriptor;
            // Only accepted choices get here, since cancel returned earlier. RecentValues keeps
            // its own instance built from this one.
            RecentValues.NodeDescriptor = updatedValue;
            return updatedValue;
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

                    _dataDialog?.Dispose();
                }

                // Release the unmanaged resources

                _disposed = true;
            }
        }

        /// <summary>
        /// Initializes the data browse dialog.
        /// </summary>
        /// <param name="dataDialog">
        /// Dialog that is to be initialized.
        /// </param>
        protected virtual void InitializeDialog([NotNull] UADataDialog dataDialog)
        {
            // Argument checking
            Always.RequiresNotNull(dataDialog, nameof(dataDialog));

            // Licensing
            dataDialog.Site = new LicensingSite(dataDialog, LicensingContext.Empty.AddContextType(this.GetStaticType()));
        }

        /// <summary>
        /// True if this instance is already on its way to get disposed.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Data browse dialog. Lazy-loaded.
        /// </summary>
        [CanBeNull]
        private UADataDialog _dataDialog;
    }
}
