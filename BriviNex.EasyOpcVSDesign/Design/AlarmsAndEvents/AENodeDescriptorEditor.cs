using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Licensing;
using BriviNex.BaseLib.Licensing.Extensions;
using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing;
using BriviNex.BaseLib.Extensions.Internal;

namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
// ReSharper disable EmptyConstructor, EmptyDestructor, UnusedMemberHiding.Global

/// <summary>
/// Type editor for AENodeDescriptor objects.
/// </summary>
[CLSCompliant(false)]
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class AENodeDescriptorEditor: CommonUITypeEditor, IDisposable
{
	#region Internal members (dialog handling)

	// Area or source dialog
	[CanBeNull]
	private AEAreaOrSourceDialog _aeAreaOrSourceDialog;

	#endregion

	#region IDisposable implementation

	/// <summary>
	/// Makes repeated Dispose calls do nothing.
	/// </summary>
	private bool _disposed;

	/// <summary>
	/// Runs only if Dispose was never called. The dialog is not touched then, as it may already be
	/// finalized.
	/// </summary>
	~AENodeDescriptorEditor()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	#endregion // IDisposable implementation

	#region Public methods

	/// <summary>
	/// Fields found in neither the recent values nor the context leave the cached dialog's previous
	/// settings in place.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	public override object EditValue(
		ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Parameter checks
		if (provider == null)
			return value; // Design-time user interface is unavailable.

		// Get the dialog, if we already have it; create if we don't
		if (_aeAreaOrSourceDialog == null)
		{
			// Single selection is set before the dialog is initialized or shown, so one descriptor
			// is returned.
			_aeAreaOrSourceDialog = new AEAreaOrSourceDialog {MultiSelect = false};
			InitializeDialog(_aeAreaOrSourceDialog);
		}

		// Get ServerDescriptor from recent values or context, if they are there
		ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
		// Applied first, because the location, server class and object ID below overwrite the
		// matching parts of this descriptor.
		DesignUtilities.FindPropertyValueInContext(provider, "ServerDescriptor", ref serverDescriptor);
		if (serverDescriptor != null)
			_aeAreaOrSourceDialog.ServerDescriptor = serverDescriptor;

		// Get Location from recent values or context, if they are there
		string location = BriviNex.EasyOpc.Design.RecentValues.Location;
		// Looked up under MachineName first and Location second, so when both are in the context,
		// the Location value is the one used.
		DesignUtilities.FindPropertyValueInContext(provider, "MachineName", ref location);
		DesignUtilities.FindPropertyValueInContext(provider, "Location", ref location);
		if (location != null)
		{
			// Changes only the location of the dialog's server descriptor; its other parts stay as
			// set above.
			_aeAreaOrSourceDialog.ServerDescriptor.Location = location;
		}

		// Get ServerClass from recent values or context, if they are there
		// ReSharper disable once RedundantAssignment
		string serverClass = BriviNex.EasyOpc.Design.RecentValues.ServerClass;
		DesignUtilities.FindPropertyValueInContext(provider, "ServerClass", ref serverClass);
		if (serverClass != null)
			_aeAreaOrSourceDialog.ServerDescriptor.ServerClass = serverClass;

		// Get ObjectId from recent values or context, if they are there
		string objectId = BriviNex.EasyOpc.Design.RecentValues.ObjectId;
		DesignUtilities.FindPropertyValueInContext(provider, "ObjectId", ref objectId);
		if (objectId != null)
			_aeAreaOrSourceDialog.ServerDescriptor.ObjectId = objectId;

		// If the user had entered a non-null descriptor, select only it
		AENodeDescriptor nodeDescriptor = value as AENodeDescriptor;
		// An IsNull descriptor counts as empty and is not preselected.
		if (nodeDescriptor != null && !nodeDescriptor.IsNull)
			_aeAreaOrSourceDialog.NodeDescriptor = nodeDescriptor;

		// Display the dialog; exit if the user doesn't want to change the value
		if (_aeAreaOrSourceDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return value;

		// Get the selected descriptor
		nodeDescriptor = _aeAreaOrSourceDialog.NodeDescriptor;

		// Remember the selected node descriptor as recent value
		RecentValues.NodeDescriptor = nodeDescriptor;

		// Return the new value
		return nodeDescriptor;
	}

	[System.Security.SecuritySafeCritical]
	public override UITypeEditorEditStyle GetEditStyle(
		[CanBeNull] ITypeDescriptorContext context
	)
	{
		return UITypeEditorEditStyle.Modal;
	}

	#endregion

	#region Protected methods

	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				_aeAreaOrSourceDialog?.Dispose();
			}
			_disposed = true;
		}
	}

	protected virtual void InitializeDialog(
		[NotNull] AEAreaOrSourceDialog areaOrSourceDialog)
	{
		// Parameter checks
		Always.RequiresNotNull(areaOrSourceDialog, nameof(areaOrSourceDialog));

		// Give design-time licensing
		areaOrSourceDialog.Site = new LicensingSite(areaOrSourceDialog,
			LicensingContext.Empty.AddContextType(GetStaticType()));
	}

	#endregion
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
