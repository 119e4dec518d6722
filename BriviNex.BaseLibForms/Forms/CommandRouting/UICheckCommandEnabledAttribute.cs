using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// Marks a parameterless bool method of a <see cref="UICommandTarget.ContainerControl"/> that
    /// says whether the target's handler of a UI command is enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UICheckCommandEnabledAttribute : Attribute
    {
        public UICheckCommandEnabledAttribute([NotNull] string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name of the command checked.
        /// </summary>
        [NotNull]
        public string Name { get; }
    }
}
