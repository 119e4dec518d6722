using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Checks of the arguments of a method, made always (not only in debug builds).
    /// </summary>
    public static class Always
    {
        /// <exception cref="ArgumentNullException">The argument is null.</exception>
        [ContractAnnotation("argument: null => halt")]
        public static void RequiresNotNull([CanBeNull] object argument, [NotNull] string parameterName)
        {
            if (argument == null)
                throw new ArgumentNullException(parameterName);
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
            RequiresNotNull(argument, parameterName);
            return argument;
        }

        /// <exception cref="ArgumentException">The condition on the argument does not hold.</exception>
        [ContractAnnotation("condition: false => halt")]
        public static void Requires(bool condition, [NotNull] string parameterName)
        {
            if (!condition)
                throw new ArgumentException("The argument does not meet its requirements.", parameterName);
        }
    }
}
