using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Checks of the state of an object (its invariant), made always.
    /// </summary>
    public static class Invariant
    {
        /// <returns>A check of the value, named for its message.</returns>
        public static Requirement Require([CanBeNull] object value, [NotNull] string name)
        {
            return new Requirement(value, name);
        }

        public struct Requirement
        {
            private readonly object _value;
            private readonly string _name;

            internal Requirement(object value, string name)
            {
                _value = value;
                _name = name;
            }

            /// <exception cref="InvalidOperationException">The value is null.</exception>
            public void IsNotNull()
            {
                if (_value == null)
                    throw new InvalidOperationException($"The invariant \"{_name} != null\" does not hold.");
            }
        }
    }
}
