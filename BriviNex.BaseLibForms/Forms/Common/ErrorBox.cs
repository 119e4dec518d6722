using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Tells the user of an error.
    /// </summary>
    public static class ErrorBox
    {
        /// <summary>
        /// Shows an error text in a modal box.
        /// </summary>
        /// <param name="caption">Caption of the box.</param>
        /// <param name="text">The text of the error.</param>
        public static void ShowText([NotNull] string caption, [NotNull] string text)
        {
            TextForm.ShowText(caption, text, SystemIcons.Error);
        }

        /// <summary>
        /// Shows an error text in a modal box captioned "Error".
        /// </summary>
        public static void ShowText([NotNull] string text)
        {
            ShowText("Error", text);
        }
    }
}
