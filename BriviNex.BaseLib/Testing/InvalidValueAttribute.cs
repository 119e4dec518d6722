using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Names a value that the property (or parameter) refuses, and the exception it throws for it,
    /// for the test library to try.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class InvalidValueAttribute : Attribute
    {
        public InvalidValueAttribute([CanBeNull] object invalidValue, [NotNull] Type exceptionType)
        {
            InvalidValue = invalidValue;
            ExceptionType = exceptionType;
        }

        [CanBeNull]
        public object InvalidValue { get; }

        [NotNull]
        public Type ExceptionType { get; }
    }
}
