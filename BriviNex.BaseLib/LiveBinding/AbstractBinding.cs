using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Data;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A binding that puts the values it gets into a target.
    /// </summary>
    public abstract class AbstractBinding : Component, IAbstractBinding
    {
        protected AbstractBinding()
        {
        }

        protected AbstractBinding([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValueTarget ValueTarget { get; } = new ValueTarget();

        /// <summary>
        /// Converts the values before they go into the target; none where null.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public IDataConverter Converter { get; set; }
    }
}
