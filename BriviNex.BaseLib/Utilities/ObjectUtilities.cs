using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;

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

        /// <summary>
        /// Whether two objects hold the same values: equal, or of one type with equal values of
        /// their public properties (behaviors and hidden ones left out), and of their items where
        /// they are collections; e.g. an object and its copy read back from XAML.
        /// </summary>
        public static bool ValueEquals([CanBeNull] object first, [CanBeNull] object second)
        {
            if (Equals(first, second))
                return true;
            if (first == null || second == null || first.GetType() != second.GetType() || first is string || first.GetType().IsPrimitive)
                return false;
            if (first is IEnumerable firstItems)
            {
                object[] secondItems = ((IEnumerable)second).Cast<object>().ToArray();
                object[] items = firstItems.Cast<object>().ToArray();
                if (items.Length != secondItems.Length || items.Where((item, i) => !ValueEquals(item, secondItems[i])).Any())
                    return false;
            }
            return TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>()
                .Where(property => property.SerializationVisibility != DesignerSerializationVisibility.Hidden
                    && !(property.Attributes[typeof(PropertyBehaviorAttribute)] is PropertyBehaviorAttribute behavior && behavior.IsBehavior))
                .All(property => ValueEquals(property.GetValue(first), property.GetValue(second)));
        }
    }
}
