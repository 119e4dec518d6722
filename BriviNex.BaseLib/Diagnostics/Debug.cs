using System.Diagnostics;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Diagnostics
{
    /// <summary>
    /// Checks of the state of an object (its invariant), made in debug builds only.
    /// </summary>
    public static class Debug
    {
        [Conditional("DEBUG")]
        public static void InvariantIsTrue(bool condition, [NotNull] string text)
        {
            System.Diagnostics.Debug.Assert(condition, "The invariant \"" + text + "\" does not hold.");
        }
    }
}
