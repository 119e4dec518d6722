/*
 * Answers XAML name lookups from the named references of a wrapped provider, and passes those
 * references on as a provider itself. Every lookup scans the provider's NamedReferences again,
 * with no caching. Forward-reference fixups are not offered, so both GetFixupToken overloads
 * return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xaml;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
	internal class NamedReferenceResolver : IXamlNameResolver, INamedReferenceProvider
	{
		public NamedReferenceResolver([NotNull] INamedReferenceProvider namedReferenceProvider)
		{
			_namedReferenceProvider = namedReferenceProvider;
		}

		#region Private utilities

		[UsedImplicitly]
		private void ObjectInvariant()
		{
		}

		#endregion

		public bool IsFixupTokenAvailable
		{
			get { return false; }
		}

		#region Part of IXamlNameResolver
		[field: NonSerialized]
		public event EventHandler OnNameScopeInitializationComplete;

		public IEnumerable<KeyValuePair<string, object>> GetAllNamesAndValuesInScope()
		{
			var result = new List<KeyValuePair<string, object>>();
			// Entries whose ProxiedObject is null are skipped, so a name without a resolved target
			// is absent from the scope.
			foreach (NamedReference namedReference in _namedReferenceProvider.NamedReferences)
			{
				var objectValue = namedReference.ProxiedObject;
				if (objectValue != null)
					result.Add(new KeyValuePair<string, object>(namedReference.Name, objectValue));
			}
			return result;
		}

		public object GetFixupToken(IEnumerable<string> names)
		{
			return null;
		}

		public object GetFixupToken(IEnumerable<string> names, bool canAssignDirectly)
		{
			return null;
		}

		public object Resolve(string name)
		{
			bool isFullyInitialized;
			return Resolve(name, out isFullyInitialized);
		}

		public object Resolve(string name, out bool isFullyInitialized)
		{
			foreach (NamedReference namedReference in _namedReferenceProvider.NamedReferences)
			{
				// The name comparison is ordinal and case-sensitive, and the first match wins. A
				// match reports fully initialized even when its ProxiedObject is null, so a null
				// result alone does not mean the name was missing.
				if (string.Equals(namedReference.Name, name))
				{
					isFullyInitialized = true;
					return namedReference.ProxiedObject;
				}
			}
			isFullyInitialized = false;
			return null;
		}

		#endregion

		public ICollection NamedReferences
		{
			get
			{
				// Only components that have a site with a non-null name are kept. A NamedReference
				// is returned as it is, while any other sited component is wrapped in a new
				// NamedReference under its site name.
				var list = new List<IComponent>();
				foreach (var item in _namedReferenceProvider.NamedReferences)
				{
					var name = (item as IComponent)?.Site?.Name;
					if (name != null)
						list.Add((item as NamedReference) ?? new NamedReference(name, item));
				}
				return list;
			}
		}

		[NotNull] private readonly INamedReferenceProvider _namedReferenceProvider;
	}
}
