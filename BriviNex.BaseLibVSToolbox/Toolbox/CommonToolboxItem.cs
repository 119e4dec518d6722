using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security;
using JetBrains.Annotations;
using BriviNex.BaseLib.Toolbox.Extensions;

namespace BriviNex.BaseLib.Toolbox
{
    /// <summary>
    /// A base for all toolbox items that are in the <see cref="AssemblyNames.BaseLibVSToolbox"/> assembly.
    /// </summary>
    [Serializable]
    public class CommonToolboxItem : ToolboxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="toolType">Type.</param>
        public CommonToolboxItem([CanBeNull] Type toolType)
            : base(toolType)
        {
            // The core assembly is appended to whatever the base ToolboxItem listed for the tool
            // type; nothing already listed is replaced.
            this.AddDependentAssemblies(Dependencies.Common);
        }

        #region Serialization Support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information container.</param>
        /// <param name="context">Streaming Context.</param>
        protected CommonToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
        {
            Trace.Assert(info != null);
            // This restores the ToolboxItem state, including the serialized dependent assemblies.
            // The public constructor's AddDependentAssemblies step does not run on this path.
            Deserialize(info, context);
        }

        #endregion

    }
}
