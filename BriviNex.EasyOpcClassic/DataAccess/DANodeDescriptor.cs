using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// Describes a node (a branch or an item) of an OPC DA server's address space by its id.
    /// </summary>
    [Serializable]
    public class DANodeDescriptor
    {
        public DANodeDescriptor([NotNull] string itemId)
        {
            ItemId = itemId;
        }

        [NotNull]
        public string ItemId { get; }

        public override string ToString()
        {
            return ItemId;
        }
    }
}
