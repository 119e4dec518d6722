using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// Describes a node of an OPC DA server's address space (an item or a branch) by its id.
    /// </summary>
    [Serializable]
    public class DANodeDescriptor
    {
        public DANodeDescriptor([NotNull] string itemId)
        {
            ItemId = itemId;
        }

        /// <summary>
        /// A copy of the node descriptor.
        /// </summary>
        public DANodeDescriptor([NotNull] DANodeDescriptor nodeDescriptor)
            : this(nodeDescriptor.ItemId)
        {
        }

        [NotNull]
        public string ItemId { get; }

        public override string ToString()
        {
            return ItemId;
        }
    }
}
