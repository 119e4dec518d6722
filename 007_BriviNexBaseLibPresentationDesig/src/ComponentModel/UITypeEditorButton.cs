using System.Windows.Controls.Primitives;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The button of a property in the WPF property window that runs the property's WinForms
    /// UITypeEditor; it is checked while the editor's drop-down or dialog is open.
    /// </summary>
    public class UITypeEditorButton : ToggleButton
    {
        /// <summary>
        /// Set when the user asked the drop-down to create a new instance of the value.
        /// </summary>
        public bool CreateNewInstance { get; set; }
    }
}
