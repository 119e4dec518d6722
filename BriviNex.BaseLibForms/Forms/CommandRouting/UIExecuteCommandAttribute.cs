using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// Marks a method of a <see cref="UICommandTarget.ContainerControl"/> as the handler of a UI
    /// command. The method takes no parameter, or one that gets <see cref="UICommandEventArgs.Argument"/>;
    /// it returns void (handled) or bool (false where it did not handle the command).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UIExecuteCommandAttribute : Attribute
    {
        public UIExecuteCommandAttribute([NotNull] string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name of the command handled.
        /// </summary>
        [NotNull]
        public string Name { get; }
    }
}
