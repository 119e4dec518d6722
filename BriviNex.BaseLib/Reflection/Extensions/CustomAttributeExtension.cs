using System;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Reflection.Extensions
{
    /// <summary>
    /// Reads the attributes of a type.
    /// </summary>
    public static class CustomAttributeExtension
    {
        /// <returns>The attribute of the type (or a subclass), inherited ones included; null when
        /// there is none.</returns>
        [CanBeNull]
        public static T SelectSingleCustomAttribute<T>([NotNull] this Type type)
            where T : Attribute
        {
            return type.SelectSingleCustomAttribute<T>(true);
        }

        /// <exception cref="AmbiguousMatchException">The type has the attribute more than once.</exception>
        [CanBeNull]
        public static T SelectSingleCustomAttribute<T>([NotNull] this Type type, bool inherit)
            where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(type, typeof(T), inherit);
        }

        /// <summary>
        /// The data of the type's own attribute of the exact type; it can be read also from a
        /// reflection-only type, which cannot create its attributes.
        /// </summary>
        [CanBeNull]
        public static CustomAttributeData GetCustomAttributeData<T>([NotNull] this Type type)
            where T : Attribute
        {
            return CustomAttributeData.GetCustomAttributes(type).FirstOrDefault(data =>
                data.Constructor.DeclaringType?.FullName == typeof(T).FullName);
        }
    }
}
