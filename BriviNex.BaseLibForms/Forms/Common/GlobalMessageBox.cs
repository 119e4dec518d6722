using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Shows a value to whoever is debugging, e.g. one that a converter gets.
    /// </summary>
    public static class GlobalMessageBox
    {
        /// <summary>
        /// Shows the value's text in a modal box captioned with the text.
        /// </summary>
        public static void Show([NotNull] string text, [CanBeNull] object value)
        {
            TextForm.ShowText(text, value?.ToString() ?? "(null)", SystemIcons.Information);
        }
    }
}
