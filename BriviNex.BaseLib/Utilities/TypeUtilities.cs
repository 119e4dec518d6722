/*
 * Exposes a type's defining assembly as an extension method that simply returns Type.Assembly.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Utilities
{
    public static class TypeUtilities
    {
        /// <returns>The assembly that defines the type.</returns>
        [NotNull]
        public static Assembly GetAssembly([NotNull] this Type type)
        {
            return type.Assembly;
        }
    }
}
