using JetBrains.Annotations;
using Microsoft.Win32;

namespace BriviNex.BaseLib.Win32.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="RegistryKey"/>.
    /// </summary>
    public static class RegistryKeyExtension
    {
        /// <param name="name">The value's name; null for the key's default value.</param>
        /// <returns>The value as text; the default when the key has no such value.</returns>
        [CanBeNull]
        public static string GetValueAsString([NotNull] this RegistryKey key, [CanBeNull] string name, [CanBeNull] string defaultValue)
        {
            return key.GetValue(name)?.ToString() ?? defaultValue;
        }
    }
}
