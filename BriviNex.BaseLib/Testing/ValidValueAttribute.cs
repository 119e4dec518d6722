using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Names a value that the property (or parameter) accepts, for the test library to try.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class ValidValueAttribute : Attribute
    {
        public ValidValueAttribute([CanBeNull] object validValue)
        {
            ValidValue = validValue;
        }

        [CanBeNull]
        public object ValidValue { get; }
    }
}
