using System;
using System.ComponentModel;
using System.Drawing.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Licensing;
using BriviNex.BaseLib.Licensing.Extensions;
using BriviNex.BaseLib.Testing;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Forms.Browsing;

namespace BriviNex.EasyOpc.Design.DataAccess
{

// ReSharper disable EmptyConstructor, EmptyDestructor, UnusedMemberHiding.Global, PartialTypeWithSinglePart

/// <summary>
/// Type editor for properties of type <see cref="DAPropertyId"/>.
/// </summary>
[CLSCompliant(false)]
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class DAPropertyIdEditor: CommonUITypeEditor, IDisposable
{
	#region Internal members (dialog handling)

	/// <summary>
	/// Created on the first edit and reused for later ones, so the dialog keeps its state between
	/// edits. It is disposed only by Dispose(true).
	/// </summary>
	[CanBeNull]
	private DAPropertyDialog _daPropertyDialog;

	#endregion

	#region IDisposable implementation

	private bool _disposed;

	/// <summary>
	/// Runs only if Dispose was never called. It passes false so the dialog, which may already be
	/// finalized, is not touched.
	/// </summary>
	~DAPropertyIdEditor()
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
	/// Fields are set on the dialog only when a value is known. Anything missing keeps what the
	/// cached dialog had from the previous edit.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		// Parameter checks
		if (provider == null)
			return value; // Design-time user interface is unavailable.

		// Get the dialog, if we already have it; create if we don't
		if (_daPropertyDialog == null)
		{
			_daPropertyDialog = new DAPropertyDialog();
			InitializeDialog(_daPropertyDialog);
		}

		// Get ServerDescriptor from recent values or context, if they are there
		ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
		DesignUtilities.FindPropertyValueInContext(provider, "ServerDescriptor", ref serverDescriptor);
		if (serverDescriptor != null)
			_daPropertyDialog.ServerDescriptor = serverDescriptor;

		// Get NodeDescriptor from recent values or context, if they are there
		DANodeDescriptor nodeDescriptor = RecentValues.NodeDescriptor;
		// The node descriptor may appear in the context under either property name.
		DesignUtilities.FindPropertyValueInContext(provider, new[] { "NodeDescriptor", "DANodeDescriptor" }, ref nodeDescriptor);
		if (nodeDescriptor != null)
			_daPropertyDialog.NodeDescriptor = nodeDescriptor;

		// If the user had entered previously a non-null property ID, select only it
		DAPropertyId daPropertyId = value as DAPropertyId;
		if (daPropertyId != null)
		{
			// An internal value of 0 means no property is chosen, so nothing is preselected.
			if (daPropertyId.InternalValue != 0)
				_daPropertyDialog.PropertyDescriptor = (DAPropertyDescriptor) daPropertyId;
		}

		// Display the dialog; exit if the user doesn't want to change the value
		if (_daPropertyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return value;

		// Get the selected property ID
		daPropertyId = new DAPropertyId(_daPropertyDialog.PropertyDescriptor.PropertyId);

		// Remember the selected property ID as recent value
		if (RecentValues.PropertyDescriptor == null)
			RecentValues.PropertyDescriptor = DAPropertyDescriptor.Null;
		// Reached only after OK, so a cancelled dialog leaves both the recent value and the
		// property unchanged.
		RecentValues.PropertyDescriptor.PropertyId = daPropertyId;

		// Return the new value
		return daPropertyId;
	}

	/// <summary>
	/// Modal makes the property grid show a button that calls EditValue.
	/// </summary>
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
				_daPropertyDialog?.Dispose();
			}
			_disposed = true;
		}
	}

	protected virtual void InitializeDialog(
		[NotNull] DAPropertyDialog daPropertyDialog
	)
	{
		// Parameter checks
		Always.RequiresNotNull(daPropertyDialog, nameof(daPropertyDialog));

		// Give design-time licensing
		daPropertyDialog.Site = new LicensingSite(daPropertyDialog,
			LicensingContext.Empty.AddContextType(GetStaticType()));
	}

	#endregion
}

} // namespace BriviNex.EasyOpc.Design.DataAccess
