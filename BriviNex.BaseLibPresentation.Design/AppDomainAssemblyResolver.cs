using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// While it lives, finds the assemblies that the current domain cannot find in the search
    /// directories, as "Name.dll"; for reflection-only loads, it tries the framework first.
    /// </summary>
    internal sealed class AppDomainAssemblyResolver : IDisposable
    {
        public AppDomainAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
        }

        [CanBeNull, ItemCanBeNull]
        public IEnumerable<string> SearchDirectories { get; set; }

        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
        }

        [CanBeNull]
        private Assembly OnAssemblyResolve([CanBeNull] object sender, [NotNull] ResolveEventArgs args)
        {
            string path = Find(args.Name);
            return path == null ? null : Assembly.LoadFrom(path);
        }

        [CanBeNull]
        private Assembly OnReflectionOnlyAssemblyResolve([CanBeNull] object sender, [NotNull] ResolveEventArgs args)
        {
            Assembly loaded = AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies().FirstOrDefault(assembly => assembly.FullName == args.Name);
            if (loaded != null)
                return loaded;
            string path = Find(args.Name);
            if (path != null)
                return Assembly.ReflectionOnlyLoadFrom(path);
            try
            {
                return Assembly.ReflectionOnlyLoad(AppDomain.CurrentDomain.ApplyPolicy(args.Name));
            }
            catch (IOException)
            {
                return null;
            }
        }

        [CanBeNull]
        private string Find([NotNull] string assemblyName)
        {
            string fileName = new AssemblyName(assemblyName).Name + ".dll";
            return (SearchDirectories ?? Enumerable.Empty<string>()).Where(directory => directory != null)
                .Select(directory => Path.Combine(directory, fileName))
                .FirstOrDefault(File.Exists);
        }
    }
}
