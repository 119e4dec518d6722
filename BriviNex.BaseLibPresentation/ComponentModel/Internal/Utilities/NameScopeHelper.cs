using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities
{
    /// <summary>
    /// Names in XAML name scopes: new unique names, the named objects of a root, paths of unnamed
    /// elements.
    /// </summary>
    public static class NameScopeHelper
    {
        /// <summary>
        /// Whether the code runs in a visual designer.
        /// </summary>
        public static bool IsDesignMode()
        {
            try
            {
                return IsInWpfDesigner();
            }
            catch
            {
                // Where WPF cannot be loaded (e.g. under Mono), there is no WPF designer either.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsInWpfDesigner()
        {
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }

        /// <summary>
        /// The base name with its first letter lower-cased and the lowest number from 1 that makes
        /// a name that does not exist, e.g. "pointBinder2" for "PointBinder".
        /// </summary>
        [NotNull]
        public static string GetNewUniqueName([NotNull] string baseName, [NotNull] Func<string, bool> nameExists)
        {
            string prefix = baseName.Length == 0 ? "item" : char.ToLowerInvariant(baseName[0]) + baseName.Substring(1);
            for (int number = 1; ; number++)
            {
                string name = prefix + number;
                if (!nameExists(name))
                    return name;
            }
        }

        [NotNull]
        public static string GetNewUniqueName([NotNull] string baseName, [NotNull] IEnumerable<string> existingNames)
        {
            var names = new HashSet<string>(existingNames);
            return GetNewUniqueName(baseName, names.Contains);
        }

        /// <summary>
        /// The named objects of the context: those that its name resolver knows, or else those of
        /// its root's name scope.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IEnumerable<NamedReference> GetNamedReferences([CanBeNull] IPresentationContextProvider presentationContextProvider)
        {
            IPresentationContext context = presentationContextProvider?.PresentationContext;
            IEnumerable<KeyValuePair<string, object>> names = context?.NameResolver?.GetAllNamesAndValuesInScope()
                ?? GetNameScopeNames(context?.RootObjectProvider?.RootObject);
            return names
                .Where(pair => !string.IsNullOrEmpty(pair.Key) && pair.Value != null)
                .Select(pair => new NamedReference(pair.Key, pair.Value))
                .ToList();
        }

        /// <summary>
        /// The object of the name in the context: as its name resolver resolves it, or else in its
        /// root's name scope.
        /// </summary>
        /// <returns>Null when the name names nothing (and not throwIfNotFound).</returns>
        /// <exception cref="InvalidOperationException">The name names nothing, and throwIfNotFound.</exception>
        [CanBeNull]
        public static object FindObject([NotNull] string name, [CanBeNull] IPresentationContextProvider presentationContextProvider,
            bool throwIfNotFound)
        {
            IPresentationContext context = presentationContextProvider?.PresentationContext;
            object found = context?.NameResolver?.Resolve(name)
                ?? GetNameScopeNames(context?.RootObjectProvider?.RootObject).FirstOrDefault(pair => pair.Key == name).Value;
            if (found == null && throwIfNotFound)
                throw new InvalidOperationException($"No object is named \"{name}\".");
            return found;
        }

        /// <summary>
        /// The path within a "Type(path)" text, which names an unnamed element by its place; other
        /// texts are names, returned as they are.
        /// </summary>
        [NotNull]
        public static string GetNameOrPath([NotNull] string nameOrTypedPath)
        {
            int open = nameOrTypedPath.IndexOf('(');
            if (open > 0 && nameOrTypedPath.EndsWith(")", StringComparison.Ordinal))
                return nameOrTypedPath.Substring(open + 1, nameOrTypedPath.Length - open - 2);
            return nameOrTypedPath;
        }

        [NotNull]
        private static IEnumerable<KeyValuePair<string, object>> GetNameScopeNames([CanBeNull] object root)
        {
            return (root is DependencyObject element ? NameScope.GetNameScope(element) : null) as IEnumerable<KeyValuePair<string, object>>
                ?? Enumerable.Empty<KeyValuePair<string, object>>();
        }
    }
}
