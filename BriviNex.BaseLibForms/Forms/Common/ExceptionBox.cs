using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Tells the user of an exception that ended what they asked for.
    /// </summary>
    public static class ExceptionBox
    {
        /// <summary>
        /// Shows the exception's message in a modal error box.
        /// </summary>
        public static void Show([NotNull] Exception exception)
        {
            ErrorBox.ShowText(exception.Message);
        }
    }
}
