using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Referencing.Internal;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A group of bindings of a binder, shared by name among the bindings (and their copies).
    /// </summary>
    public abstract class AbstractBindingGroup : Component, ICloneable, ISerializable
    {
        private const string NameKey = "Name";

        protected AbstractBindingGroup()
        {
        }

        /// <summary>
        /// Reads the name that <see cref="GetObjectData"/> kept, as the name of a site.
        /// </summary>
        protected AbstractBindingGroup([NotNull] SerializationInfo info, StreamingContext context)
        {
            string name = info.GetString(NameKey);
            if (name != null)
                Site = new NamedSite(this, name);
        }

        /// <summary>
        /// The name by which the bindings refer to the group; null for a group without a site.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string CustomReference => Site?.Name;

        public abstract object Clone();

        /// <summary>
        /// Keeps the group's name.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NameKey, Site?.Name);
        }
    }
}
