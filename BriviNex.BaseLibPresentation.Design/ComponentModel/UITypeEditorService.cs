/*
 * Shows a UI type editor's drop-down or dialog for a UITypeEditorButton and resets the button's
 * checked state once the editor closes. A top-level Form is sized and placed relative to the
 * related control rectangle and shown modally. Any other control is hosted in a UITypeEditorForm
 * kept in _form while it is shown, which lets CloseDropDown close it. A press of that form's
 * instance creation link is passed on to the button as CreateNewInstance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{

#region Type UITypeEditorService

/// <summary>
/// Implements the <c>IWindowsFormsEditorService</c> interface for the
/// <see cref="UITypeEditorButton"/> (UI type editor interface implementation).
/// </summary>
internal class UITypeEditorService : IWindowsFormsEditorService
    {
    [NotNull]
    private readonly UITypeEditorButton _uiTypeEditorButton;
    private readonly bool _isResizable;
    private readonly System.Drawing.Rectangle _relatedControlRectangle;
    [CanBeNull]
    private readonly string _instanceCreationText;

    /// <summary>
    /// Non-null only while DropDownControl is showing a hosted control, so CloseDropDown does
    /// nothing at any other time.
    /// </summary>
    [CanBeNull]
    private UITypeEditorForm _form;

    public UITypeEditorService([NotNull] UITypeEditorButton uiTypeEditorButton, bool isResizable,
        System.Drawing.Rectangle relatedControlRectangle, [CanBeNull] string instanceCreationText)
        {
        _uiTypeEditorButton = uiTypeEditorButton;
        _isResizable = isResizable;
        _relatedControlRectangle = relatedControlRectangle;
        _instanceCreationText = instanceCreationText;
        }

    public void CloseDropDown()
        {
        _form?.Close();
        }

    [SuppressMessage("BriviNex.EBusinessFramework.UsageRules", "OL1001:DoNotUsePrimitiveValuesWhereDomainValueObjectsExpected",
        Justification = "It is a redefinition.")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
        Justification = "Microsoft analyzer does not recognize BannedSymbols.")]
    public void DropDownControl([CanBeNull] System.Windows.Forms.Control control)
        {
        // A null control shows nothing and leaves the button checked.
        if (control != null)
            {
            var form = control as System.Windows.Forms.Form;
            if (form != null && form.TopLevel)
                {
                // Zero minimum sizes are passed, so the size comes from the form and the related
                // rectangle.
                var size = UITypeEditorForm.CalculateSize(form, 0, 0, _relatedControlRectangle, new System.Drawing.Size(0, 0));
                var position = UITypeEditorForm.CalculatePosition(_relatedControlRectangle, ref size);
                // An empty position keeps the form's own start position. Only the size is applied
                // in that case.
                if (!position.IsEmpty)
                    {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Left = position.X;
                    form.Top = position.Y;
                    }
                form.Width = size.Width;
                form.Height = size.Height;
                form.ShowDialog();
                _uiTypeEditorButton.IsChecked = false;
                }
            else
                {
                _form = new UITypeEditorForm(control, _isResizable, _relatedControlRectangle, _instanceCreationText);
                // Here form is non-null only for a Form that is not top-level, which is shown
                // before being hosted.
                form?.Show();
                _form.ShowDialog();
                // Runs once the modal host has closed and before the host's disposal is queued.
                _form.RemoveControl();
                if (_form.CreateInstanceLinkLabelPressed)
                    _uiTypeEditorButton.CreateNewInstance = true;
                // The host is copied to a local because _form is cleared at once. The lambda
                // disposes the copy later through the button's Dispatcher.
                var formCopy = _form;
                _form = null;
                _uiTypeEditorButton.Dispatcher?.BeginInvoke((Action)(() => { formCopy.Dispose(); }));
                }
            _uiTypeEditorButton.IsChecked = false;
            }
        }

    public DialogResult ShowDialog(System.Windows.Forms.Form dialog)
        {
        // Unchecks the button before the dialog opens. A null dialog returns DialogResult.None
        // without showing anything.
        _uiTypeEditorButton.IsChecked = false;
        return dialog?.ShowDialog() ?? System.Windows.Forms.DialogResult.None;
        }

    [UsedImplicitly]
    [SuppressMessage("JetBrains.Annotations.ReSharper", "UnusedMember.Local", Justification = "Code contracts.")]
    private void ObjectInvariant()
        {
        }
    }

#endregion

}
