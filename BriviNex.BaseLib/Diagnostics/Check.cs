using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Conditions to check with <see cref="Always"/>.
    /// </summary>
    public static class Check
    {
        /// <returns>Whether the predicate holds for every element.</returns>
        public static bool ForAll<T>([NotNull] IEnumerable<T> elements, [NotNull] Func<T, bool> predicate)
        {
            return elements.All(predicate);
        }

        /// <summary>
        /// Checks an argument where only an expression fits, e.g. one passed on to a base
        /// constructor.
        /// </summary>
        /// <returns>The argument.</returns>
        /// <exception cref="ArgumentNullException">The argument is null.</exception>
        [NotNull]
        public static T PassThroughNonNull<T>([CanBeNull] T argument, [NotNull] string parameterName)
        {
            Always.RequiresNotNull(argument, parameterName);
            return argument;
        }
    }
}
