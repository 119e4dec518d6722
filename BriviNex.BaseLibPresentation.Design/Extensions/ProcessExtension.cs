using System.Diagnostics;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Process"/> class.
    /// </summary>
    internal static class ProcessExtension
    {
        /// <summary>
        /// Gets parent process Id.
        /// </summary>
        public static int ParentId([NotNull] this Process process)
        {
            // in case we wouldn't be able to get ParentProcessID, we return -1
            string myProcessName = FindIndexedProcessName(process.Id);
            // Returns -1 when no indexed name was found, including when no process of that name is
            // listed.
            if (myProcessName == null)
                return -1;

            // Also -1 when the parent process has already exited.
            return FindPidFromIndexedProcessNameId(myProcessName);
        }

        /// <summary>
        /// Finds the indexed process name.
        /// </summary>
        /// <param name="pid">The pid.</param>
        /// <returns>Indexed process name corresponding to Id</returns>
        [CanBeNull]
        private static string FindIndexedProcessName(int pid)
        {
            // Performance counter instances are named after the process, with "#1", "#2" and so on
            // for duplicates, so the right index has to be searched for.
            var processName = Process.GetProcessById(pid).ProcessName;
            var processesByName = Process.GetProcessesByName(processName);
            string processIndexdName = null;

            for (int index = 0; index < processesByName.Length; index++)
            {
                // For three processes named "app" the instances tried are "app", "app#1" and
                // "app#2".
                processIndexdName = index == 0 ? processName : processName + "#" + index;
                using (var processId = new PerformanceCounter("Process", "ID Process", processIndexdName))
                {
                    // Each probe opens a counter, so the search costs one counter read per process
                    // with the same name.
                    if ((int)processId.NextValue() == pid)
                    {
                        return processIndexdName;
                    }
                }
            }

            // With no match this returns null.
            return null;
        }

        /// <summary>
        /// Finds the PID by indexed process name.
        /// </summary>
        /// <remarks>
        /// The PID is found based on Id of the processname
        /// </remarks>
        /// <param name="indexedProcessName">Indexed name of the process.</param>
        /// <returns>The process Id</returns>
        private static int FindPidFromIndexedProcessNameId([NotNull] string indexedProcessName)
        {
            // The counter value is read as a float and truncated to an int process ID.
            using (var parentId = new PerformanceCounter("Process", "Creating Process ID", indexedProcessName))
            {
                try
                {
                    return Process.GetProcessById((int)parentId.NextValue()).Id;
                }
                catch (System.ArgumentException)
                {
                    return -1;
                }
            }
        }
    }
}
