using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using VSLangProj;
using Process = System.Diagnostics.Process;
using Project = EnvDTE.Project;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Utility methods related to the development environment (the Visual Studio object model).
    /// </summary>
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    internal static class DevEnvUtilities
    {
        #region Interop

        /// <summary>
        /// P/Invoke: Used to localize rot entries for visual studio instances (for Vs debugging in new Experimental instances)
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// Creates the bind context that IMoniker.GetDisplayName needs; the reserved argument
            /// must be zero.
            /// </summary>
            [DllImport("ole32.dll")]
            internal static extern int CreateBindCtx(uint reserved, [CanBeNull] out Microsoft.VisualStudio.OLE.Interop.IBindCtx ppbc);

            /// <summary>
            /// Opens the running object table, where running Visual Studio instances register their
            /// DTE object under a moniker whose display name ends with the owning process id.
            /// </summary>
            [DllImport("ole32.dll")]
            internal static extern int GetRunningObjectTable(int reserved, [CanBeNull] out Microsoft.VisualStudio.OLE.Interop.IRunningObjectTable prot);
        }

        #endregion

        /// <summary>
        /// Returns a reference to the current DTE2 object.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// <para>
        /// Based on knowledge of how DevEnv hosts the WPF designer process (checking process hierarchy).
        /// </para>
        /// </remarks>
        [CanBeNull]
        // ReSharper disable once InconsistentNaming
        public static DTE2 GetDTE()
        {
            // The designer surface runs either inside the IDE process or in a child process of it,
            // so both the current and the parent process id are tried.
            Process currentProcess = Process.GetCurrentProcess();
            // A negative result means the parent could not be determined; no lookup is attempted
            // and null is returned.
            int parentId = currentProcess.ParentId();
            if (parentId >= 0)
            {
                return GetDTE(currentProcess.Id, parentId);
            }
            return null;
        }

        /// <summary>
        /// Returns a reference to the (first) DTE2 object running on either of the two process IDs.
        /// </summary>
        [CanBeNull]
        // ReSharper disable once InconsistentNaming
        public static DTE2 GetDTE(int processId1, int processId2)
        {
            // Display names searched have the form prefix, version, ".0:", process id. The colon
            // anchors the id: for process 4120 the suffix ".0:4120" matches, while process 120
            // (".0:120") does not match a name ending in ":4120".
            const string vsPrefix = "!VisualStudio.DTE.";
            const string suffix = ".0:";

            // Invariant culture keeps the id in plain digits whatever the thread's culture.
            string postFix1 = string.Format(CultureInfo.InvariantCulture, "{0}{1}", suffix, processId1);
            string postFix2 = string.Format(CultureInfo.InvariantCulture, "{0}{1}", suffix, processId2);

            // Any failing HRESULT or null interface below ends the search with null rather than
            // throwing.
            int retVal = NativeMethods.GetRunningObjectTable(0, out Microsoft.VisualStudio.OLE.Interop.IRunningObjectTable runningObjectTable);
            if (retVal != 0)
                return null;
            if (runningObjectTable == null)
                return null;

            runningObjectTable.EnumRunning(out Microsoft.VisualStudio.OLE.Interop.IEnumMoniker monikerEnumerator);
            if (monikerEnumerator == null)
                return null;

            retVal = monikerEnumerator.Reset();
            if (retVal != 0)
                return null;

            // Next fills this one-element array with one moniker per call and returns 0 (S_OK)
            // while monikers remain, so the loop stops at the end of the table.
            Microsoft.VisualStudio.OLE.Interop.IMoniker[] monikers = new Microsoft.VisualStudio.OLE.Interop.IMoniker[1];
            while (monikerEnumerator.Next(1, monikers, out uint _) == 0)
            {
                // A fresh bind context per moniker; a failure here aborts the whole search, not
                // just this entry.
                retVal = NativeMethods.CreateBindCtx(0, out Microsoft.VisualStudio.OLE.Interop.IBindCtx bindCtx);
                if (retVal != 0)
                    return null;

                string displayName = null;
                // Monikers without a readable display name are skipped.
                monikers[0]?.GetDisplayName(bindCtx, null, out displayName);

                if (!string.IsNullOrEmpty(displayName))
                {
                    // Ordinal comparison, since display names are identifiers, not
                    // culture-sensitive text.
                    if (displayName.StartsWith(vsPrefix, StringComparison.Ordinal))
                    {
                        if (displayName.EndsWith(postFix1, StringComparison.Ordinal)
                            || displayName.EndsWith(postFix2, StringComparison.Ordinal))
                        {
                            // The first instance matching either process id wins; the cast throws
                            // InvalidCastException if the registered object is not a DTE2.
                            runningObjectTable.GetObject(monikers[0], out object runningObject);
                            return (DTE2) runningObject;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets solution projects.
        /// </summary>
        /// <param name="dte"></param>
        /// <returns></returns>
        [NotNull]
        public static IEnumerable<Project> GetProjects([NotNull] DTE2 dte)
        {
            // A missing solution yields an empty list, never null.
            Projects? projects = dte.Solution?.Projects;

            List<Project> list = new List<Project>();
            // Solution folders are flattened recursively, so the result holds only real projects,
            // folders themselves excluded.
            foreach (Project? project in projects?.OfType<Project>() ?? new Project[]{})
            {
                if (project != null)
                {
                    if (project.Kind == "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}")
                    {
                        // Solution folder
                        list.AddRange(GetSolutionFolderProjects(project));
                    }
                    else
                    {
                        list.Add(project);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Gets an array of VSLangProj.VSProject objects corresponding to our own projects.
        /// </summary>
        /// <param name="dte"></param>
        /// <returns></returns>
        [NotNull]
        public static VSProject[] GetVSProjects([NotNull] DTE2 dte)
        {
            return GetVSProjects(GetProjects(dte));
        }

        /// <summary>
        /// Searches the project collection and returns a particular project.
        /// </summary>
        /// <param name="projects"></param>
        /// <param name="projectName"></param>
        [CanBeNull]
        public static Project GetProject([NotNull] IEnumerable<Project> projects, [NotNull] string projectName)
        {
            // First match by exact, case-sensitive name; null elements are skipped; null if none
            // matches.
            return projects.FirstOrDefault(project => string.Equals(project?.Name, projectName));
        }

        /// <summary>
        /// Gets an object from a project, specified by generic type argument.
        /// </summary>
        /// <typeparam name="T">Requested type of the object to retrieve.</typeparam>
        /// <param name="projects"></param>
        /// <param name="projectName"></param>
        [CanBeNull]
        public static T GetProject<T>([NotNull] IEnumerable<Project> projects, [NotNull] string projectName) where T : class
        {
            Project? project = GetProject(projects, projectName);
            if (project == null)
            {
                return null;
            }
            return project.GetObject<T>();
        }

        /// <summary>
        /// Gets a map of assembly names to projects they point to among the enumerated projects.
        /// </summary>
        [NotNull]
        public static Dictionary<string, Project> GetProjectsAssemblies([NotNull] IEnumerable<Project> projects)
        {
            // Keys are local file names of each project's built output; values are the owning
            // projects.
            var result = new Dictionary<string, Project>();

            foreach (Project project in projects)
            {
                // Projects without an active configuration or output groups contribute nothing.
                OutputGroups? outputGroups = project?.ConfigurationManager?.ActiveConfiguration?.OutputGroups;
                if (outputGroups != null)
// ReSharper disable LoopCanBeConvertedToQuery
                    foreach (OutputGroup? outputGroup in outputGroups)
// ReSharper restore LoopCanBeConvertedToQuery
                    {
                        if (outputGroup != null)
                            if (string.Equals(outputGroup.CanonicalName, "Built"))
                            {
                                // "Built" is the primary output group; its FileURLs are file URLs
                                // that must be converted before they can be compared with file
                                // names.
                                if (outputGroup.FileURLs is object[] fileUrlsObjectArray)
                                {
                                    foreach (object fileUrl in fileUrlsObjectArray)
                                    {
                                        string? fileName = FileUrlUtilities.ConvertFileUrlToFileName(fileUrl as string);
                                        // When two projects produce the same file name, the first
                                        // one enumerated keeps the entry. Keys compare
                                        // case-sensitively with the default comparer.
                                        if (!string.IsNullOrEmpty(fileName))
                                            if (!result.ContainsKey(fileName))
                                                result.Add(fileName, project!);
                                    }
                                }
                            }
                    }
            }

            return result;
        }

        /// <summary>
        /// Gets a map of assembly names to projects they point to.
        /// </summary>
        [NotNull]
        public static Dictionary<string, Project> GetProjectsAssemblies()
        {
            DTE2? dte = GetDTE();
            if (dte == null)
                return new Dictionary<string, Project>();
            return GetProjectsAssemblies(GetProjects(dte));
        }

        /// <summary>
        /// Adds assembly references to a project.
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="assembliesToAdd">Assemblies to add.</param>
        /// <param name="searchDirectory">Directory to search if reference to assembly cannot be created directly.</param>
        /// <param name="prioritizeReferenceToProjectInSolution"></param>
        public static void AddReferences([NotNull] string projectName, [NotNull] IEnumerable<AssemblyName> assembliesToAdd,
            [CanBeNull] string searchDirectory, bool prioritizeReferenceToProjectInSolution)
        {
            // Disable the "automation not ready to handle incoming calls" dialogs, see http://support.microsoft.com/kb/316609
            using (new MessageFilter())
            {
                // With no IDE found, the call returns silently without adding anything.
                DTE2? dte = DevEnvUtilities.GetDTE();
                if (dte == null)
                {
                    return;
                }

                Project[] projects = DevEnvUtilities.GetProjects(dte).ToArray();
                VSProject? vsProject = DevEnvUtilities.GetProject<VSProject>(projects, projectName);
                // The map is built only when project references are wanted; null tells the
                // overload below to add file references only.
                Dictionary<string, Project>? projectsAssemblies = prioritizeReferenceToProjectInSolution
                    ? DevEnvUtilities.GetProjectsAssemblies(projects)
                    : null;

                if (vsProject != null)
                {
                    DevEnvUtilities.AddReferences(vsProject, assembliesToAdd, searchDirectory, projectsAssemblies);
                }
            }
        }

        /// <summary>
        /// Adds assembly references to a VSProject object.
        /// </summary>
        /// <param name="vsProject">A reference to VSProject object.</param>
        /// <param name="assembliesToAdd">Assemblies to add.</param>
        /// <param name="searchDirectory">Directory to search if reference to assembly cannot be created directly.</param>
        /// <param name="projectsAssemblies">Dictinoary of projects' assemblies (null if project reference is not to be created).</param>
        public static void AddReferences([NotNull] VSProject vsProject, [NotNull] IEnumerable<AssemblyName> assembliesToAdd,
            [CanBeNull] string searchDirectory, [CanBeNull] Dictionary<string, Project>? projectsAssemblies)
        {
            // No references collection means nothing can be added.
            References references = vsProject.References;
            if (references == null)
            {
                return;
            }

// ReSharper disable LoopCanBeConvertedToQuery
            foreach (AssemblyName assemblyToAdd in assembliesToAdd)
// ReSharper restore LoopCanBeConvertedToQuery
            {
                // Check whether there is already such an assembly reference.
                if (!references.Cast<Reference>().Where(reference => reference != null)
                    .Any(reference => CompareReferences(reference, assemblyToAdd)))
                {
                    // Order of preference per assembly: a project reference from the solution,
                    // then the file at the assembly's CodeBase, then searchDirectory plus Name +
                    // ".dll". The project lookup matches only when CodeBase converts to the same
                    // string as a project's built output. For Name "Foo" and a null
                    // searchDirectory the last candidate is the relative path "Foo.dll". If no
                    // candidate exists, the assembly is skipped silently.
                    Reference? newReference = null;
                    // Make file name out of file URI
                    string? fileName = FileUrlUtilities.ConvertFileUrlToFileName(assemblyToAdd.CodeBase);
                    // Check if there is a project in the solution having this reference - that would be first preference.
                    if (projectsAssemblies != null && fileName != null)
                        if (projectsAssemblies.TryGetValue(fileName, out Project? project) && project != null)
                            newReference = references.AddProject(project);
                    // If we could't add a reference to a project, fall back to adding a reference to DLL or EXE
                    if (newReference == null)
                    {
                        // If file name wasn't available, or couldn't be found, use search directory
                        if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                            fileName = Path.Combine(searchDirectory ?? "", assemblyToAdd.Name + ".dll");
                        // Create new reference
                        if (File.Exists(fileName))
                            newReference = references.Add(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Compares a reference (from project's references collection) with an assembly (what we are trying to add).
        /// </summary>
        public static bool CompareReferences([NotNull] Reference reference, [NotNull] Assembly assembly)
        {
            return CompareReferences(reference, assembly.GetName());
        }

        /// <summary>
        /// Compares a reference (from project's references collection) with an assembly name (what we are trying to add).
        /// </summary>
        public static bool CompareReferences([NotNull] Reference reference, [NotNull] AssemblyName assemblyName)
        {
            // Name against Identity and version are compared ordinally, culture
            // case-insensitively, and all three must match. A null Version or CultureInfo matches
            // only a null property on the reference. An existing reference differing only in
            // version counts as different.
            if (string.Equals(reference.Identity, assemblyName.Name, StringComparison.Ordinal))
                if (string.Equals(reference.Version, assemblyName.Version?.ToString(), StringComparison.Ordinal))
                    if (string.Equals(reference.Culture, assemblyName.CultureInfo?.ToString(), StringComparison.OrdinalIgnoreCase))
                        return true;
            return false;
        }

        /// <summary>
        /// Gets the Object property of a project, and tries to cast it to a particular type.
        /// </summary>
        /// <typeparam name="T">Requested type of the object to retrieve.</typeparam>
        /// <param name="project">Project to work with.</param>
        /// <returns>
        /// Returns the object casted to given type. If object referenced from the project implements the requested
        /// interface, the interface object is returned. Null is returned if the cast could not be performed.
        /// </returns>
        [CanBeNull]
        public static T GetObject<T>([NotNull] this Project project) where T : class
        {
            // Returns null instead of throwing when the project's automation object is not of type
            // T.
            try
            {
                return project.Object as T;
            }
            catch (InvalidCastException)
            {
                // The project file does not reference the assembly containing the interface
                return default;
            }
        }

        /// <summary>
        /// Gets the target framework version used for a particular project.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        [NotNull]
        public static Version GetTargetFrameworkVersion([NotNull] string projectName)
        {
            // Disable the "automation not ready to handle incoming calls" dialogs, see http://support.microsoft.com/kb/316609
            using (new MessageFilter())
            {
                // Every failure path returns version 0.0, never null, so callers can compare
                // without a null check.
                DTE2? dte = DevEnvUtilities.GetDTE();
                if (dte == null)
                {
                    return new Version(0, 0);
                }

                Project[] projects = DevEnvUtilities.GetProjects(dte).ToArray();
                VSProject? vsProject = DevEnvUtilities.GetProject<VSProject>(projects, projectName);
                if (vsProject == null)
                {
                    return new Version(0, 0);
                }

                string? targetFrameworkMoniker = DevEnvUtilities.GetProjectPropertyValue(vsProject, "TargetFrameworkMoniker") as string;
                if (targetFrameworkMoniker != null)
                {
                    // The moniker has the form ".NETFramework,Version=v4.7": splitting on ',' and
                    // '=' gives ".NETFramework", "Version", "v4.7", and the part after "Version"
                    // becomes 4.7 once the leading "v" is removed.
                    string[] parts = targetFrameworkMoniker.Split(new[] { ',', '=' });
                    bool nextIsVersion = false;
                    foreach (string part in parts)
                    {
                        if (nextIsVersion)
                        {
                            try
                            {
                                return part.StartsWith("v", StringComparison.OrdinalIgnoreCase)
                                    ? new Version(part.Substring(1))
                                    : new Version(part);
                            }
                            catch (FormatException)
                            {
                                return new Version(0, 0);
                            }
                        }
                        // Case-sensitive match on the key; if "Version" is the last part, the loop
                        // ends and 0.0 is returned.
                        nextIsVersion = string.Equals(part, "Version");
                    }
                }
            }
            return new Version(0, 0);
        }

        /// <summary>
        /// Gets the value of a project property.
        /// Returns null of this property cannot be found.
        /// </summary>
        /// <param name="vsProject"></param>
        /// <param name="propertyName">Name of the project's property.</param>
        [CanBeNull]
        private static object GetProjectPropertyValue([NotNull] VSProject vsProject, [NotNull] string propertyName)
        {
            // First property with an exactly matching, case-sensitive name wins; null if the
            // project or its properties are absent.
            Properties? properties = vsProject.Project?.Properties;
            foreach (Property? property in properties?.OfType<Property>() ?? new Property[]{})
            {
                if (property != null)
                    if (string.Equals(property.Name, propertyName))
                    {
                        return property.Value;
                    }
            }
            return null;
        }

        /// <summary>
        /// Gets embedded projects from a Solution folder project.
        /// </summary>
        [NotNull]
        private static IEnumerable<Project> GetSolutionFolderProjects([NotNull] Project solutionFolder)
        {
            List<Project> list = new List<Project>();
            if (solutionFolder.ProjectItems != null)
            {
                // DTE collections are 1-based, so the index starts at 1 and includes Count.
                for (int index = 1; index <= solutionFolder.ProjectItems.Count; index++)
                {
                    Project? subProject = solutionFolder.ProjectItems.Item(index)?.SubProject;
                    if (subProject != null)
                    {
                        // Nested solution folders recurse, so projects at any depth are returned.
                        if (subProject.Kind == "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}")
                        {
                            // Solution folder
                            list.AddRange(GetSolutionFolderProjects(subProject));
                        }
                        else
                        {
                            list.Add(subProject);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Gets an array of VSLangProj.VSProject objects corresponding to our own projects.
        /// </summary>
        [NotNull]
        public static VSProject[] GetVSProjects([NotNull] IEnumerable<Project> projects)
        {
            List<VSProject> vsProjects = new List<VSProject>();
            foreach (Project project in projects)
            {
                VSProject? vsProject = project?.GetObject<VSProject>();
                if (vsProject != null)
                {
                    vsProjects.Add(vsProject);
                }
            }
            return vsProjects.ToArray();
        }
    }
}
