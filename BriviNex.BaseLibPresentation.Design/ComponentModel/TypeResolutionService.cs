/*
 * Resolves type names for designers. Names in ForbiddenTypes resolve to null before any search.
 * Otherwise the exported types of assemblies registered through ReferenceAssembly are searched
 * first, and Type.GetType is used only after that. Assemblies are loaded from their code-base file
 * path, and load errors can be suppressed per call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	internal class TypeResolutionService : ITypeResolutionService
	{
		[NotNull]
		public List<string> ForbiddenTypes
		{
			// Returns the live list, so callers add or remove forbidden names directly.
			get { return this._forbiddenTypeNames; }
		}

		#region Part of ITypeResolutionService

		[CanBeNull]
		public Assembly GetAssembly(AssemblyName name)
		{
			return GetAssembly(name, true);
		}

		[CanBeNull]
		public Assembly GetAssembly(AssemblyName name, bool throwOnError)
		{
			try
			{
				// Any exception from converting the code base or loading the assembly is rethrown,
				// unless throwOnError is false, in which case null is returned.
				return AssemblyUtilitiesR.GetAssemblyLoadedFrom(FileUrlUtilities.ConvertFileUrlToFileName(name.CodeBase), name.FullName);
			}
			catch
			{
				if (throwOnError)
					throw;

				return null;
			}
		}

		[CanBeNull]
		public string GetPathOfAssembly(AssemblyName name)
		{
			return FileUrlUtilities.ConvertFileUrlToFileName(name.CodeBase);
		}

		public Type GetType(string name)
		{
			return GetType(name, true);
		}

		public Type GetType(string name, bool throwOnError)
		{
			return GetType(name, throwOnError, false);
		}

		public Type GetType(string name, bool throwOnError, bool ignoreCase)
		{
			// GUARD
			if (this._forbiddenTypeNames.Contains(name))
				return null;

			// Forbidden names return null even when throwOnError is true. Assemblies are tried in
			// registration order, and one that fails to load is skipped. The name match here is
			// exact, so ignoreCase and throwOnError only affect the Type.GetType fallback.
			foreach (AssemblyName assemblyName in this._referenceAssemblies)
			{
				Assembly assembly = GetAssembly(assemblyName, false);
				if (assembly != null)
				{
					foreach (Type type in assembly.GetExportedTypes())
					{
						// Dynamic assembly has null FullName occasionally
						if (String.Equals(type?.FullName, name))
							return type;
					}
				}
			}

			// Fallback - only in case the type was not in any reference assembly
			return Type.GetType(name, throwOnError, ignoreCase);
		}

		#endregion

		public void ReferenceAssembly([NotNull] AssemblyName name)
		{
			// An assembly is added only when no registered one is judged suitable for it, so
			// repeated registrations do not pile up.
			if (this._referenceAssemblies.Find(referenceAssembly => AssemblyUtilitiesR.IsSuitableAssembly(referenceAssembly, name)) == null)
			{
				this._referenceAssemblies.Add(name);
			}
		}

		#region Private utilities

		[UsedImplicitly]
		private void ObjectInvariant()
		{
		}

		#endregion

		#region Private data

		[NotNull]
		private readonly List<AssemblyName> _referenceAssemblies = new List<AssemblyName>();

		[NotNull]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<string> _forbiddenTypeNames = new List<string>();

		#endregion
	}
}
