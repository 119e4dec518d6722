using System;
using System.Reflection;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Chooses the assemblies and types whose toolbox items are offered.
    /// </summary>
    internal interface IToolboxItemFilter
    {
        /// <summary>
        /// Whether one instance may serve several scans.
        /// </summary>
        bool Shared { get; }

        /// <summary>
        /// Whether the type is offered; it may be a reflection-only type.
        /// </summary>
        bool IsSuitable(Type itemType);

        /// <summary>
        /// Whether the assembly is worth looking into; it may be a reflection-only assembly.
        /// </summary>
        bool IsSuitable(Assembly assembly);
    }
}
