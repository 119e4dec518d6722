using System.Collections.Generic;
using System.Reflection;

using JetBrains.Annotations;
using BriviNex.BaseLib;

namespace BriviNex.BaseLib.Toolbox
{
    /// <summary>
    /// Provides more lists of assemblies.
    /// </summary>
    public static class Dependencies
    {
        /// <summary>
        /// A list of assemblies for core classes.
        /// </summary>
        [NotNull]
        public static IEnumerable<AssemblyName> Common =>
            new[]
            {
                new AssemblyName(AssemblyNames.BaseLib),
            };

        /// <summary>
        /// A list of assemblies for forms.
        /// </summary>
        [NotNull]
        public static IEnumerable<AssemblyName> Forms =>
            new[]
            {
                new AssemblyName(AssemblyNames.BaseLibForms),
            };
    }
}
