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
/// Type editor for AECategory objects.
/// </summary>
[CLSCompliant(false)]
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class AECategoryEditor: CommonUITypeEditor, IDisposable
{
	#region Internal members (dialog handling)

	// Category dialog
	[CanBeNull]
	private AECategoryDialog _aeCategoryDialog;

	#endregion

	#region IDisposable implementation

	/// <summary>
	/// Makes repeated Dispose calls do nothing.
	/// </summary>
	private bool _disposed;

	/// <summary>
	/// Runs only if Dispose was never called. The dialog is left alone here because it may already
	/// be finalized.
	/// </summary>
	~AECategoryEditor()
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
	/// Only the server is taken from recent values or the context. The preselected category is the
	/// entered one, or else whatever the cached dialog held from the last edit.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	public override object EditValue(
		ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Parameter checks
		if (provider == null)
			return value; // Design-time user interface is unavailable.

		// Get the dialog, if we already have it; create if we don't
		if (_aeCategoryDialog == null)
		{
			_aeCategoryDialog = new AECategoryDialog();
			InitializeDialog(_aeCategoryDialog);
		}

		// Get ServerDescriptor from recent values or context, if they are there
		ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
		DesignUtilities.FindPropertyValueInContext(provider, "ServerDescriptor", ref serverDescriptor);
		if (serverDescriptor != null)
			_aeCategoryDialog.ServerDescriptor = serverDescriptor;

		// If the user had entered a value, select only it
		if (value is long)
		{
			long val = (long) value;
			// 0 means no category was entered. Only a boxed long is recognized.
			if (val != 0)
				_aeCategoryDialog.CategoryId = val;
		}

		// Display the dialog; exit if the user doesn't want to change the value
		if (_aeCategoryDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return value;

		// Remember the selected value as recent value
		long categoryId = _aeCategoryDialog.CategoryId;
		// Reached only after OK. The attribute and condition editors read this value as their
		// default category.
		RecentValues.CategoryId = categoryId;

		// Return the new value
		return categoryId;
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
				_aeCategoryDialog?.Dispose();
			}
			_disposed = true;
		}
	}

	/// <summary>
	/// Called once, right after the dialog is created. Single selection keeps the result a single
	/// category ID.
	/// </summary>
	protected virtual void InitializeDialog(
		[NotNull] AECategoryDialog categoryDialog)
	{
		// Parameter checks
		Always.RequiresNotNull(categoryDialog, nameof(categoryDialog));

		// Give design-time licensing
		categoryDialog.Site = new LicensingSite(categoryDialog,
			LicensingContext.Empty.AddContextType(GetStaticType()));

		// Limit the dialog to selecting a single element (not multiple)
		// Disable this to enable selecting multiple elements
		categoryDialog.MultiSelect = false;
	}

	#endregion
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
