using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Reflection.Extensions
{
    /// <summary>
    /// Tells how type names are written.
    /// </summary>
    public class TypeNameFormatInfo
    {
        public TypeNameFormat TypeNameFormat { get; set; }

        /// <returns>The name of the type, written as <see cref="TypeNameFormat"/> says.</returns>
        [NotNull]
        public string FormatTypeName([NotNull] Type type) =>
            TypeNameFormat == TypeNameFormat.NamespaceAndClassName ? type.FullName ?? type.Name : type.Name;
    }
}
