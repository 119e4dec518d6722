using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Licensing;
using BriviNex.BaseLib.Licensing.Extensions;
using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing;
using BriviNex.BaseLib.Design;

namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
// ReSharper disable EmptyConstructor, EmptyDestructor, UnusedMemberHiding.Global

/// <summary>
/// Type editor for AEAttribute objects.
/// </summary>
[CLSCompliant(false)]
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class AEAttributeEditor: CommonUITypeEditor, IDisposable
{
	#region Internal members (dialog handling)

	// Attribute dialog
	[CanBeNull]
	private AEAttributeDialog _aeAttributeDialog;

	#endregion

	#region IDisposable implementation

	/// <summary>
	/// Makes repeated Dispose calls do nothing.
	/// </summary>
	private bool _disposed;

	~AEAttributeEditor()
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
	/// Server and category come from the recent values, then from the context where found. Values
	/// found in neither leave what the cached dialog already holds.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	public override object EditValue(
		ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Parameter checks
		if (provider == null)
			return value; // Design-time user interface is unavailable.

		// Get the dialog, if we already have it; create if we don't
		if (_aeAttributeDialog == null)
		{
			_aeAttributeDialog = new AEAttributeDialog();
			InitializeDialog(_aeAttributeDialog);
		}

		// Get ServerDescriptor from recent values or context, if they are there
		ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
		DesignUtilities.FindPropertyValueInContext(provider, "ServerDescriptor", ref serverDescriptor);
		if (serverDescriptor != null)
			_aeAttributeDialog.ServerDescriptor = serverDescriptor;

		// Get CategoryId from recent values or context, if they are there
		long categoryId = RecentValues.CategoryId;
		DesignUtilities.FindPropertyValueInContext(provider, new[] { "CategoryId", "AECategoryId" }, ref categoryId);
		// Category ID 0 means none is known, so the dialog's current category is kept.
		if (categoryId != 0)
			_aeAttributeDialog.CategoryId = categoryId;

		// If the user had entered a value, select only it
		if (value is long)
		{
			long val = (long) value;
			// 0 means no attribute was entered, so nothing is preselected. Only a boxed long
			// reaches this point; other numeric types are ignored.
			if (val != 0)
				_aeAttributeDialog.AttributeId = val;
		}

		// Display the dialog; exit if the user doesn't want to change the value
		if (_aeAttributeDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return value;

		// Get the new value and remember it as recent value
		long newValue = _aeAttributeDialog.AttributeId;
		// Reached only after OK, so cancelling leaves the recent attribute ID as it was.
		RecentValues.AttributeId = newValue;

		// Return the new value
		return newValue;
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
				_aeAttributeDialog?.Dispose();
			}
			_disposed = true;
		}
	}

	/// <summary>
	/// Called once, right after the dialog is created, so these settings hold for every later edit.
	/// </summary>
	protected virtual void InitializeDialog(
		[NotNull] AEAttributeDialog attributeDialog)
	{
		// Parameter checks
		Always.RequiresNotNull(attributeDialog, nameof(attributeDialog));

		// Give design-time licensing
		attributeDialog.Site = new LicensingSite(attributeDialog,
			LicensingContext.Empty.AddContextType(GetStaticType()));

		// Limit the dialog to selecting a single element (not multiple)
		// Disable this to enable selecting multiple elements
		attributeDialog.MultiSelect = false;
	}

	#endregion
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
