using System;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Loose matching of assembly identities, used to reuse assemblies that are already loaded.
    /// </summary>
    internal static class AssemblyUtilitiesR
    {
        // ReSharper disable once UnusedParameter.Global
        /// <summary>
        /// Determines whether the assembly name is suitable assembly.
        /// </summary>
        /// <param name="assemblyFullName">Name of the assembly.</param>
        /// <param name="verifiedAssemblyFullName">Full name of the verified assembly.</param>
        public static bool IsSuitableAssembly([CanBeNull] string assemblyFullName, [CanBeNull] string verifiedAssemblyFullName)
        {
            // Empty or null names never match, so an unnamed assembly is never chosen.
            if (String.IsNullOrEmpty(assemblyFullName))
                return false;
            if (String.IsNullOrEmpty(verifiedAssemblyFullName))
                return false;

            // For example:
            //    "BriviNex.BaseLib.ComInterop.Client, Version=3.40.0.0, Culture=neutral, PublicKeyToken=30e7f4872ebe860a"
            //  is suitable for:
            //    "BriviNex.BaseLib.ComInterop.Client"

            if (verifiedAssemblyFullName.Contains(","))
                return String.Equals(assemblyFullName, verifiedAssemblyFullName, StringComparison.OrdinalIgnoreCase);
            // Appending "," to both sides stops a prefix match on a longer simple name: "A.B"
            // matches "A.B, Version=..." but not "A.BC, ...".
            return (assemblyFullName + ",").StartsWith(verifiedAssemblyFullName + ",", StringComparison.OrdinalIgnoreCase);
        }


        // ReSharper disable once UnusedParameter.Global
        /// <summary>
        /// Determines whether the assembly name is suitable assembly.
        /// </summary>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="verifiedAssemblyFullName">Full name of the verified assembly.</param>
        public static bool IsSuitableAssembly([CanBeNull] AssemblyName assemblyName, [CanBeNull] string verifiedAssemblyFullName)
        {
            // ReSharper disable once ExceptionNotDocumented
            if (assemblyName == null)
                return false;
            // Delegates to the string overload, so a full name with a comma must match exactly and
            // a bare simple name matches any version.
            return IsSuitableAssembly(assemblyName.FullName, verifiedAssemblyFullName);
        }


        // ReSharper disable once UnusedParameter.Global
        /// <summary>
        /// Determines whether the assembly name is suitable assembly.
        /// </summary>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="verifiedAssemblyName">Name of the verified assembly.</param>
        public static bool IsSuitableAssembly([CanBeNull] AssemblyName assemblyName, [CanBeNull] AssemblyName verifiedAssemblyName)
        {
            // ReSharper disable once ExceptionNotDocumented
            if (verifiedAssemblyName == null)
                return false;
            // FullName carries version, culture and key, which makes this overload an
            // exact-identity comparison.
            return IsSuitableAssembly(assemblyName, verifiedAssemblyName.FullName);
        }



        /// <summary>
        /// An assembly already in the AppDomain is preferred, so loading the same identity twice
        /// from a path is avoided; LoadFile is used only when none matches.
        /// </summary>
        [CanBeNull]
        internal static Assembly GetAssemblyLoadedFrom([CanBeNull] string assemblyLocation, [CanBeNull] string fullName)
        {
            // Any failure, including a bad path or a load error, is swallowed and reported as
            // null.
            try
            {
                if (fullName != null)
                {
                    var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(asm =>
                        IsSuitableAssembly(asm?.FullName, fullName));
                    if (loadedAssembly != null)
                        return loadedAssembly;
                }

                if (assemblyLocation != null)
                    return Assembly.LoadFile(assemblyLocation);
            }
            catch
            {
            }
            return null;
        }
    }
}
