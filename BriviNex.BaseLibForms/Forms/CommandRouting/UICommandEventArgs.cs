using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// Carries the argument of a routed UI command to its handler.
    /// </summary>
    public class UICommandEventArgs : EventArgs
    {
        public UICommandEventArgs([CanBeNull] object argument)
        {
            Argument = argument;
        }

        /// <summary>
        /// The value passed to a handler that takes a parameter.
        /// </summary>
        [CanBeNull]
        public object Argument { get; }
    }
}
