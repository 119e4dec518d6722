using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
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
using BriviNex.BaseLib.Utilities;
using BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing;

namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
// ReSharper disable EmptyConstructor, EmptyDestructor, UnusedMemberHiding.Global

/// <summary>
/// Type editor for AECategory / Condition objects.
/// </summary>
[CLSCompliant(false)]
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class AEConditionEditor: CommonUITypeEditor, IDisposable
{
	#region Internal members (dialog handling)

	// Category condition dialog
	[CanBeNull]
	private AECategoryConditionDialog _aeCategoryConditionDialog;

	#endregion

	#region IDisposable implementation

	private bool _disposed;

	/// <summary>
	/// Runs only if Dispose was never called. Passing false leaves the dialog alone, as it may
	/// already be finalized.
	/// </summary>
	~AEConditionEditor()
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
	/// Server and category come from recent values, overridden by the context where found. Anything
	/// missing keeps the cached dialog's previous setting.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	public override object EditValue(
		ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Parameter checks
		if (provider == null)
			return value; // Design-time user interface is unavailable.

		// Get the dialog, if we already have it; create if we don't
		if (_aeCategoryConditionDialog == null)
		{
			_aeCategoryConditionDialog = new AECategoryConditionDialog();
			InitializeDialog(_aeCategoryConditionDialog);
		}

		// Get ServerDescriptor from recent values or context, if they are there
		ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
		DesignUtilities.FindPropertyValueInContext(provider, "ServerDescriptor", ref serverDescriptor);
		if (serverDescriptor != null)
			_aeCategoryConditionDialog.ServerDescriptor = serverDescriptor;

		// Get CategoryId from recent values or context, if they are there
		long categoryId = RecentValues.CategoryId;
		// The category may appear in the context under either property name.
		DesignUtilities.FindPropertyValueInContext(provider, new[] { "CategoryId", "AECategoryId" }, ref categoryId);
		// 0 means no category is known, so the dialog keeps its current one.
		if (categoryId != 0)
			_aeCategoryConditionDialog.CategoryId = categoryId;

		// If the user had entered a value, select only it
		string conditionName = value as string;
		// A null, non-string or empty value is not preselected.
		if (conditionName != null && !conditionName.IsEmpty())
			_aeCategoryConditionDialog.ConditionName = conditionName;

		// Display the dialog; exit if the user doesn't want to change the value
		if (_aeCategoryConditionDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return value;

		// Remember the selected value as recent value
		conditionName = _aeCategoryConditionDialog.ConditionName;
		// Reached only after OK, so cancelling keeps the previous recent condition name.
		RecentValues.ConditionName = conditionName;

		// Return the new value
		return conditionName;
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
				_aeCategoryConditionDialog?.Dispose();
			}
			_disposed = true;
		}
	}

	/// <summary>
	/// Called once, right after the dialog is created, so the licensing site holds for all later
	/// edits.
	/// </summary>
	protected virtual void InitializeDialog(
		[NotNull] AECategoryConditionDialog conditionDialog)
	{
		// Parameter checks
		Always.RequiresNotNull(conditionDialog, nameof(conditionDialog));

		// Give design-time licensing
		conditionDialog.Site = new LicensingSite(conditionDialog,
			LicensingContext.Empty.AddContextType(GetStaticType()));
	}

	#endregion
}

} // namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
