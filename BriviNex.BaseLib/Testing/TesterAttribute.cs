using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Testing
{
    /// <summary>
    /// Names the type that tests the class, as an assembly-qualified type name, so that the test
    /// library need not be referenced.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class TesterAttribute : Attribute
    {
        public TesterAttribute([NotNull] string testerTypeName)
        {
            TesterTypeName = testerTypeName;
        }

        public TesterAttribute([NotNull] Type testerType)
            : this(testerType.AssemblyQualifiedName)
        {
        }

        /// <summary>
        /// Assembly-qualified name of the tester type.
        /// </summary>
        [NotNull]
        public string TesterTypeName { get; }
    }
}
