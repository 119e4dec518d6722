using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Runs a lengthy action while the user is shown that the program is busy.
    /// </summary>
    public interface IWaitCursor
    {
        /// <param name="action">The action; it runs on the calling thread.</param>
        /// <param name="message">What is being done, shown meanwhile.</param>
        void DoWithWaitCursor([NotNull] Action action, [CanBeNull] string message);
    }
}
