using System;
using System.Reflection;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Extensions.Internal
{
    /// <summary>
    /// Reflection helpers on properties and methods.
    /// </summary>
    public static class MemberInfoExtension
    {
        /// <summary>
        /// The type of the values that the property gives.
        /// </summary>
        [NotNull]
        public static Type GetReturnedType([NotNull] this PropertyInfo property)
        {
            return property.GetGetMethod(true)?.ReturnType ?? property.PropertyType;
        }

        public static int GetMethodParameterCount([NotNull] this MethodInfo method)
        {
            return method.GetParameters().Length;
        }

        /// <returns>The type of the parameter at the index; null when there is none.</returns>
        [CanBeNull]
        public static Type GetParameterType([NotNull] this MethodInfo method, int index)
        {
            ParameterInfo[] parameters = method.GetParameters();
            return index >= 0 && index < parameters.Length ? parameters[index].ParameterType : null;
        }
    }
}
