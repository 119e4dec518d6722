using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Diagnostics.Utilities
{
    /// <summary>
    /// Utilities for processes.
    /// </summary>
    public static class ProcessUtilities
    {
        /// <summary>
        /// Starts a file through the shell, as if the user opened it.
        /// </summary>
        /// <param name="fileName">The file to start.</param>
        /// <returns>Null when the start succeeded, otherwise the exception that it gave.</returns>
        [CanBeNull]
        public static Exception TryStart([NotNull] string fileName)
        {
            try
            {
                using (Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true }))
                {
                }
                return null;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }
    }
}
