using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Utilities
{
    public static class ObjectUtilities
    {
        [NotNull]
        private static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// A shallow copy: a new object of the same type whose fields refer to what the original's
        /// do; e.g. a copy of an extension before an edit that may be cancelled.
        /// </summary>
        /// <returns>The copy; null for null.</returns>
        [CanBeNull]
        public static T WeakClone<T>([CanBeNull] T value)
            where T : class
        {
            return value == null ? null : (T)MemberwiseCloneMethod.Invoke(value, null);
        }
    }
}
