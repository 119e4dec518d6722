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
    }
}
