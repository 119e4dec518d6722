using System;
using System.Reflection;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="CustomAttributeData"/>.
    /// </summary>
    internal static class CustomAttributeDataExtension
    {

        /// <summary>
        /// Determines whether the attribute data represents an attribute
        /// that has a Boolean constructor parameter and is instantiated
        /// with a false value.
        /// </summary>
        /// <param name="attributeData">The attribute data.</param>
        public static bool HasFalseParameter([NotNull] this CustomAttributeData attributeData)
        {
            // A missing constructor makes the length check below fail, so the method returns
            // false.
            var constructorParameters = attributeData.Constructor?.GetParameters();
            // Only single-parameter constructors qualify; an overload with two parameters, one of
            // them bool, returns false.
            if (constructorParameters?.Length != 1)
                return false;

            if (constructorParameters[0] == null)
                return false;

            if (constructorParameters[0].ParameterType != typeof(bool))
                return false;

            var constructorArguments = attributeData.ConstructorArguments;
            if (constructorArguments.Count != 1)
                return false;

            // The declared parameter type, the recorded argument type and the runtime value type
            // are each checked before the cast below.
            if (constructorArguments[0].ArgumentType != typeof(bool))
                return false;

            if (constructorArguments[0].Value == null)
                return false;

            if (constructorArguments[0].Value.GetType() != typeof(bool))
                return false;

            // True only for an explicit false argument, e.g. [Browsable(false)].
            return !((bool) constructorArguments[0].Value);
        }
    }
}
