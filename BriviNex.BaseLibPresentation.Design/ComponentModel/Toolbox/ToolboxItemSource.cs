using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Reflection.Extensions;
using BriviNex.BaseLib.Win32.Extensions;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// A source of <see cref="ToolboxItem"/>s.
    /// </summary>
    internal class ToolboxItemSource : IEnumerable<ToolboxItem>
    {
        [NotNull]
        private readonly object _toolboxItemsLock = new object();

        // Map of toolbox items.
        [CanBeNull]
        private Dictionary<string, ToolboxItem> _toolboxItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxItemSource"/> class.
        /// </summary>
        /// <param name="toolboxItemFilter">The toolbox item filter.</param>
        /// <param name="frameworkVersion">The framework version (for <c>null</c> or 0.0, default toolbox location is used).</param>
        /// <remarks>
        /// The specified <paramref name="frameworkVersion"/> must be a value in "#.#.#####" format,
        /// such as "4.0.30319" or "4.5.50709".
        /// </remarks>
        public ToolboxItemSource([NotNull] IToolboxItemFilter toolboxItemFilter, [CanBeNull] Version frameworkVersion)
        {
            _toolboxItemFilter = toolboxItemFilter;
            _frameworkVersion = frameworkVersion;
        }

        /// <summary>
        /// Builds the item set once and caches it; all access to the cache goes through the lock,
        /// so concurrent enumerations never build it twice.
        /// </summary>
        [NotNull]
        private ToolboxItem[] GetTypes(bool refresh)
        {
            lock (_toolboxItemsLock)
            {
                // Refresh discards the cache so the directories are scanned again.
                if (refresh)
                    _toolboxItems = null;

                if (_toolboxItems == null)
                {
                    // The cache is set once the scan has ended, so a scan that throws is run again.
                    var toolboxItems = new Dictionary<string, ToolboxItem>();

                    // Get toolbox directories
                    IEnumerable<string> toolboxDirectories = GetToolboxDirectories(_frameworkVersion);
                    // Iterate through the toolbox directories, finding all of the properly attributed
                    // classes.
                    using (var resolver = new AppDomainAssemblyResolver())
                    {
                        foreach (string toolboxDirectory in toolboxDirectories)
                        {
                            // The resolver only searches the current folder, so dependencies of a
                            // library are looked up beside it and not in folders scanned earlier.
                            if (toolboxDirectory == null) continue;
                            if (Directory.Exists(toolboxDirectory))
                            {
                                resolver.SearchDirectories = new[] { toolboxDirectory };

                                foreach (string toolboxFile in Directory.GetFiles(toolboxDirectory, "*.dll"))
                                {
                                    try
                                    {
                                        if (string.IsNullOrEmpty(toolboxFile))
                                            continue;
                                        if (!(File.Exists(toolboxFile)))
                                            continue;
                                        // Try to load the assembly, only continue on success
                                        Assembly assembly;
                                        // First pass loads reflection-only; files with no suitable
                                        // types are skipped before any full load.
                                        if (!HasAnyToolboxItemTypes(toolboxFile, out assembly))
                                            continue;
                                        if (assembly == null)
                                            continue;

                                        // Since it is a Reflection-only assembly still, attempt to find a pre-loaded one.
                                        if (assembly.ReflectionOnly)
                                        {
                                            // Prefers an assembly already loaded from the same
                                            // file with the same full name, because attributes can
                                            // only be read from an executable load.
                                            assembly = AssemblyUtilitiesR.GetAssemblyLoadedFrom(toolboxFile,
                                                assembly.FullName) ?? assembly;
                                        }

                                        // Find all of the classes that are marked as a toolbox item.
                                        IEnumerable<Type> additionalToolboxItemTypes = assembly.GetExportedTypes()
                                            .Where(type => (type != null))
                                            .Where(IsToolboxItemType);
                                        // Construct the tool box items
                                        AddToolboxItems(toolboxItems, additionalToolboxItemTypes, toolboxFile);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    _toolboxItems = toolboxItems;
                }

                // Returns a copy, so callers cannot change the cache.
                return _toolboxItems.Values.ToArray();
            }
        }

        [NotNull]
        private readonly IToolboxItemFilter _toolboxItemFilter;

        [CanBeNull]
        private readonly Version _frameworkVersion;

        /// <summary>
        /// Gets the toolbox directories.
        /// </summary>
        /// <param name="frameworkVersion">The framework version (for <c>null</c> or 0.0, default toolbox location is used).</param>
        /// <remarks>
        /// The specified <paramref name="frameworkVersion"/> must be a value in "#.#.#####" format,
        /// such as "4.0.30319" or "4.5.50709".
        /// </remarks>
        [NotNull]
        public static IEnumerable<string> GetToolboxDirectories([CanBeNull] Version frameworkVersion)
        {
            var toolboxDirectories = new List<string>();

            string[] registryKeys;

            // Null or 0.0 scans both registered folder lists, the 4.7 one first, so on duplicates
            // its items win.
            if (frameworkVersion is null || frameworkVersion == new Version(0, 0))
            {
                registryKeys = new string[] {
                    "SOFTWARE\\Microsoft\\.NETFramework\\v4.7.02046\\AssemblyFoldersEx",
                    "SOFTWARE\\Microsoft\\.NETFramework\\v4.5.50709\\AssemblyFoldersEx"
                };
            }
            else
            {
                // Any version below 4.7, for example 4.5 or 4.6.2, uses the 4.5 folder list; 4.7
                // and above use the 4.7 list.
                if (frameworkVersion.CompareTo(new Version(4, 7)) < 0)
                {
                    registryKeys = new string[] {
                        "SOFTWARE\\Microsoft\\.NETFramework\\v4.5.50709\\AssemblyFoldersEx"
                    };
                }
                else
                {
                    registryKeys = new string[] {
                        "SOFTWARE\\Microsoft\\.NETFramework\\v4.7.02046\\AssemblyFoldersEx"
                    };
                }
            }
            // Reads the 32-bit registry view on every process, so 64-bit hosts see the same folder
            // registrations as 32-bit ones.
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                foreach (string key in registryKeys)
                {
                    using (RegistryKey assemblyFolders = machine.OpenSubKey(key))
                    {
                        if (assemblyFolders != null)
                        {
                            foreach (string subKeyName in assemblyFolders.GetSubKeyNames())
                            {
                                if (subKeyName != null)
                                {
                                    using (RegistryKey subKey = assemblyFolders.OpenSubKey(subKeyName))
                                    {
                                        // Each subkey's default value is the folder path; subkeys
                                        // without one, or with an empty one, are ignored.
                                        string directory = subKey?.GetValueAsString(null, null);
                                        if (!string.IsNullOrEmpty(directory))
                                            toolboxDirectories.Add(directory);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return toolboxDirectories;
        }

        /// <summary>
        /// Interfaces are never offered; any exception thrown by the filter counts as unsuitable.
        /// </summary>
        private bool IsToolboxItemType([NotNull] Type type)
        {
            try
            {
                // Prevent an interface to be considered!
                if (type.IsInterface)
                    return false;

                // Let the filter to decide on the rest of the types
                return _toolboxItemFilter.IsSuitable(type);
            }
            catch
            {
                // Ignore exceptions.
            }

            return false;
        }

        [CanBeNull]
        private static Assembly GetReflectionOnlyAssemblyLoadedFrom([NotNull] string assemblyLocation, [CanBeNull] string fullName)
        {
            try
            {
                Assembly assembly = null;
                if (fullName != null)
                {
                    // Try to find the assembly loaded into reflection-only part of current AppDomain
                    Assembly[] reflectionOnlyAssemblies = AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies();
                    // Full names are matched ignoring case.
                    assembly =
                        reflectionOnlyAssemblies?.FirstOrDefault(
                            asm => string.Equals(asm?.FullName, fullName, StringComparison.OrdinalIgnoreCase));
                }
                if (assembly != null)
                    return assembly;

                // Otherwise load it fresh.
                return Assembly.ReflectionOnlyLoadFrom(assemblyLocation);
            }

            catch
            {
                // Ignore exceptions.
            }

            return null;
        }

        private bool HasAnyToolboxItemTypes([NotNull] string assemblyLocation, [CanBeNull] out Assembly assembly)
        {
            assembly = null;
            try
            {
                // Passing null skips the lookup among already loaded assemblies and always loads
                // from the file.
                assembly = GetReflectionOnlyAssemblyLoadedFrom(assemblyLocation, null);
                if (assembly == null)
                    return false;

                // Let the filter have a look first
                if (!_toolboxItemFilter.IsSuitable(assembly))
                    return false;

                // Loop through to find a toolbox item type
                return assembly.GetExportedTypes().Where(type => (type != null)).Any(IsToolboxItemType);
            }
            catch
            {
                // Ignore exceptions.
            }

            return false;
        }

        private static void AddToolboxItems([NotNull] IDictionary<string, ToolboxItem> toolboxItems, [NotNull] IEnumerable<Type> types,
            [CanBeNull] string assemblyLocation)
        {
            foreach (Type type in types)
            {
                try
                {
                    if (type == null)
                        continue;
                    ToolboxItem toolboxItem = null;

                    // If the assembly is ReflectionOnly, the ToolboxItemAttribute will throw an exception
                    // when we try to even access it.
                    // So we skip the attribute completely in this case and create basic toolbox item.
                    Boolean reflectionOnly = type.Assembly.ReflectionOnly;
                    if (!reflectionOnly)
                    {
                        // A type with a toolbox item attribute?
                        try
                        {
                            ToolboxItemAttribute toolboxItemAttribute = type.SelectSingleCustomAttribute<ToolboxItemAttribute>(false);
                            if (toolboxItemAttribute is not null)
                            {
                                // Attempt to create toolbox item
                                toolboxItem = ToolboxItemUtilities.CreateToolboxItem(toolboxItemAttribute, type);
                            }
                        }
                        catch
                        {
                            // Ignore exceptions here, as we'll create a neutral ToolboxItem instance below
                        }
                    }

                    // Falls back to a plain item when there is no attribute or the custom item
                    // type could not be built.
                    if (toolboxItem is null)
                        toolboxItem = new ToolboxItem(type);

                    // Get a custom category from the CategoryAttribute if one exists
                    if (!reflectionOnly)
                    {
                        CategoryAttribute categoryAttribute = type.SelectSingleCustomAttribute<CategoryAttribute>();
                        string category = categoryAttribute?.Category;
                        if (category is not null)
                        {
                            toolboxItem.SetCategory(category);
                        }
                    }

                    // Set the namespace of the type e.g. for designer interactions
                    toolboxItem.SetItemTypeNamespace(type.Namespace);

                    // Set the assembly location to the property bag of the ToolboxItem
                    if (assemblyLocation is not null)
                    {
                        toolboxItem.SetItemTypeOriginalAssemblyLocation(assemblyLocation);
                    }

                    // We might find duplicates; the first item found is kept.
                    string toolboxItemKey = type.FullName + "#" + type.Assembly.FullName;
                    if (!toolboxItems.ContainsKey(toolboxItemKey))
                    {
                        toolboxItems.Add(toolboxItemKey, toolboxItem);
                    }
                }
                catch
                {
                    // Ignore exceptions.
                }
            }
        }
        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #region IEnumerable<ToolboxItem> Members

        /// <inheritdoc />
        public IEnumerator<ToolboxItem> GetEnumerator()
        {
            // Enumerates a snapshot; rescanning happens only through a refresh.
            return GetTypes(false).ToList().GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion  // IEnumerable<ToolboxItem> Members
    }
}
