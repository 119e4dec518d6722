using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// The toolbox item of a component, with another one for the WPF designer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class WpfToolboxItemAttribute : ToolboxItemAttribute
    {
        public WpfToolboxItemAttribute([NotNull] string toolboxItemTypeName, [NotNull] string toolboxItemTypeNameForWpf)
            : base(toolboxItemTypeName)
        {
            ToolboxItemTypeNameForWpf = toolboxItemTypeNameForWpf;
        }

        /// <summary>
        /// The assembly-qualified name of the toolbox item type for WPF.
        /// </summary>
        [NotNull]
        public string ToolboxItemTypeNameForWpf { get; }

        /// <summary>
        /// The toolbox item type for WPF; null when it cannot be loaded.
        /// </summary>
        [CanBeNull]
        public Type ToolboxItemTypeForWpf => Type.GetType(ToolboxItemTypeNameForWpf, false);
    }
}
