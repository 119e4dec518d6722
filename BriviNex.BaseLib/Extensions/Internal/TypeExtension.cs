using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Reflection helpers on <see cref="Type"/>.
    /// </summary>
    public static class TypeExtension
    {
        /// <summary>
        /// The public instance property of the name declared nearest to the type itself, so that a
        /// property hidden with "new" is not ambiguous.
        /// </summary>
        [CanBeNull]
        public static PropertyInfo GetPropertyOnNearestLevel([NotNull] this Type type, [NotNull] string name)
        {
            for (Type level = type; level != null; level = level.BaseType)
            {
                PropertyInfo property = level.GetProperty(name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            return null;
        }

        /// <summary>
        /// The attribute declared nearest to the type itself: on the type, or (when inherit) on
        /// the nearest base type that has one.
        /// </summary>
        [CanBeNull]
        public static T GetCustomAttributeOnNearestLevel<T>([NotNull] this Type type, bool inherit)
            where T : Attribute
        {
            for (Type level = type; level != null; level = inherit ? level.BaseType : null)
            {
                if (Attribute.GetCustomAttribute(level, typeof(T), false) is T attribute)
                    return attribute;
            }
            return null;
        }

        /// <summary>
        /// The image that represents the type, e.g. in a toolbox: the one its ToolboxBitmap
        /// attribute names, or the default component image.
        /// </summary>
        [CanBeNull]
        public static Image GetImageOf([NotNull] this Type type)
        {
            var attribute = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxBitmapAttribute)];
            return (attribute ?? ToolboxBitmapAttribute.Default).GetImage(type);
        }

        public static bool IsSameOrSubclassOf([NotNull] this Type type, [NotNull] Type baseType)
        {
            return type == baseType || type.IsSubclassOf(baseType);
        }

        /// <summary>
        /// The element type of an enumerable type, e.g. string for List&lt;string&gt;.
        /// </summary>
        /// <returns>Null for a type that is not enumerable; object for a non-generic one.</returns>
        [CanBeNull]
        public static Type GetEnumerableType([NotNull] this Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            Type enumerable = new[] { type }.Concat(type.GetInterfaces()).FirstOrDefault(t =>
                t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>));
            if (enumerable != null)
                return enumerable.GetGenericArguments()[0];
            return typeof(IEnumerable).IsAssignableFrom(type) ? typeof(object) : null;
        }
    }
}
