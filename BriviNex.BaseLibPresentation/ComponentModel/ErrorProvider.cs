using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel
{
    /// <summary>
    /// Shows an error on the WPF controls that have one, as a red border with the message as the
    /// tooltip: the counterpart of the WinForms ErrorProvider, e.g. for the errors of bindings.
    /// </summary>
    [ProvideProperty("Error", typeof(Control))]
    public class ErrorProvider : Component, IExtenderProvider
    {
        [NotNull] private readonly Dictionary<Control, string> _errors = new Dictionary<Control, string>();

        public bool CanExtend(object extendee)
        {
            return extendee is Control;
        }

        /// <returns>The error shown on the control; empty where it has none.</returns>
        [NotNull]
        [DefaultValue("")]
        public string GetError([NotNull] Control control)
        {
            return _errors.TryGetValue(control, out string error) ? error : "";
        }

        /// <summary>
        /// Shows the error on the control; an empty or null error clears it.
        /// </summary>
        public void SetError([NotNull] Control control, [CanBeNull] string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                _errors.Remove(control);
                control.ClearValue(Control.BorderBrushProperty);
                control.ClearValue(FrameworkElement.ToolTipProperty);
            }
            else
            {
                _errors[control] = error;
                control.BorderBrush = Brushes.Red;
                control.ToolTip = error;
            }
        }
    }
}
