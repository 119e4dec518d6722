using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace ToolboxHost
{
    /// <summary>
    /// Resolves assemblies by their simple names, as a designer resolves the project's references:
    /// the suite's assemblies are not signed, so on .NET Framework the strong names that the
    /// [ToolboxItem] attributes and the items carry would not bind as written.
    /// </summary>
    public class SimpleNameTypeResolutionService : ITypeResolutionService
    {
        public Assembly GetAssembly(AssemblyName name) => GetAssembly(name, false);

        public Assembly GetAssembly(AssemblyName name, bool throwOnError)
        {
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name.Name);
            if (loaded != null)
                return loaded;
            try
            {
                return Assembly.Load(name.Name);
            }
            catch (Exception) when (!throwOnError)
            {
                return null;
            }
        }

        public string GetPathOfAssembly(AssemblyName name) => GetAssembly(name)?.Location;

        public Type GetType(string name) => GetType(name, false, false);

        public Type GetType(string name, bool throwOnError) => GetType(name, throwOnError, false);

        /// <summary>
        /// A name with an assembly ("Type, Assembly, Version=...") is looked up in the assembly of
        /// that simple name; a bare type name in every loaded assembly (the references).
        /// </summary>
        [CanBeNull]
        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            int comma = name.IndexOf(',');
            Type type = comma < 0
                ? AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(name, false, ignoreCase)).FirstOrDefault(t => t != null)
                : GetAssembly(new AssemblyName(name.Substring(comma + 1).Trim()), throwOnError)?.GetType(name.Substring(0, comma).Trim(), false, ignoreCase);
            if (type == null && throwOnError)
                throw new TypeLoadException($"Type \"{name}\" not found.");
            return type;
        }

        /// <summary>
        /// Loads the assembly, as a designer does when it adds the reference to the project.
        /// </summary>
        public void ReferenceAssembly(AssemblyName name) => GetAssembly(name, true);
    }
}
