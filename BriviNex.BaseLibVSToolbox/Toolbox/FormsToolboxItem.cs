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
    /// A base for all forms toolbox items.
    /// </summary>
    [Serializable]
    public class FormsToolboxItem : CommonToolboxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="toolType">Type.</param>
        public FormsToolboxItem([CanBeNull] Type toolType)
            : base(toolType)
        {
            // After the base constructor the list holds the tool's own assemblies, then BaseLib,
            // then BaseLibForms.
            this.AddDependentAssemblies(Dependencies.Forms);
        }

        #region Serialization Support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information container.</param>
        /// <param name="context">Streaming Context.</param>
        protected FormsToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already restored the item's state from info.
            Trace.Assert(info != null);
        }

        #endregion

    }
}
