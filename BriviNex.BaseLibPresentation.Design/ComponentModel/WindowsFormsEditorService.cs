/*
 * Serves property grid editors: drop-down requests are ignored, and a dialog is shown modally with
 * its result returned, or None when no dialog is given.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	/////////////////////////////////////////////////////////////////////////////
	/// <summary>This exists only to make the PropertyGrid work properly.</summary>
	/////////////////////////////////////////////////////////////////////////////
	internal class WindowsFormsEditorService : IWindowsFormsEditorService
	{
		#region Part of IWindowsFormsEditorService

		public void CloseDropDown()
		{
		}

		public void DropDownControl(Control control)
		{
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return dialog?.ShowDialog() ?? DialogResult.None;
		}

		#endregion
	}
}
