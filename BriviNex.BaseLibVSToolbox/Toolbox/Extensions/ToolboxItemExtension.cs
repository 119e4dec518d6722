using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Toolbox.Extensions
{
    /// <summary>
    /// Extensions for the <see cref="ToolboxItem"/> class.
    /// </summary>
    public static class ToolboxItemExtension
    {
        /// <summary>
        /// Adds assemblies to the <see cref="ToolboxItem.DependentAssemblies"/> property.
        /// </summary>
        /// <param name="toolboxItem">The toolbox item to be extended.</param>
        /// <param name="assembliesToAdd">Names of the assemblies to be added.</param>
        public static void AddDependentAssemblies([NotNull] this ToolboxItem toolboxItem, [NotNull] IEnumerable<AssemblyName> assembliesToAdd)
        {
            Trace.Assert(toolboxItem != null);
            Trace.Assert(assembliesToAdd != null);

            // Count() enumerates the source once and the loop below enumerates it again, so the
            // source must yield the same items both times.
            int countOfAssembliesToAdd = assembliesToAdd.Count();
            if (countOfAssembliesToAdd == 0)
                return;

            // Mono's ToolboxItem never sets DependentAssemblies (nor does .NET's for a null type),
            // so a null list is taken as an empty one; without this every item's ctor throws there.
            AssemblyName[] dependentAssemblies = toolboxItem.DependentAssemblies ?? new AssemblyName[0];

            // For example, 2 existing names plus 1 added gives an array of 3. Existing order is
            // kept and duplicates are not removed.
            var newDependentAssemblies = new AssemblyName[dependentAssemblies.Length + countOfAssembliesToAdd];
            for (int i = 0; i < dependentAssemblies.Length; i++)
                newDependentAssemblies[i] = dependentAssemblies[i];

            int index = dependentAssemblies.Length;
            foreach (var assemblyToAdd in assembliesToAdd)
                newDependentAssemblies[index++] = assemblyToAdd;

            // The property is assigned a new array rather than having the returned one written
            // into.
            toolboxItem.DependentAssemblies = newDependentAssemblies;
        }
    }
}
