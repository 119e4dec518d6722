using JetBrains.Annotations;
using BriviNex.EasyOpc.DataAccess.ObjectSpace;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// A node of an OPC DA server's address space, as browsing gives it: a branch or an item.
    /// </summary>
    public class DANodeElement : IDANode
    {
        public DANodeElement([NotNull] string name, [NotNull] string itemId, bool isBranch,
            [CanBeNull] ServerDescriptor serverDescriptor = null, [CanBeNull] DANodeElement parent = null)
        {
            Name = name;
            ItemId = itemId;
            IsBranch = isBranch;
            ServerDescriptor = serverDescriptor;
            Parent = parent;
        }

        [NotNull]
        public string Name { get; }

        [NotNull]
        public string ItemId { get; }

        public bool IsBranch { get; }

        public DANodeKind NodeKind => IsBranch ? DANodeKind.Branch : DANodeKind.Tag;

        /// <summary>
        /// The server that the node was browsed from, or null where it is not known.
        /// </summary>
        [CanBeNull]
        public ServerDescriptor ServerDescriptor { get; }

        /// <summary>
        /// The branch that the node was browsed under; null for a node under the server's root, or
        /// where it is not known.
        /// </summary>
        [CanBeNull]
        public DANodeElement Parent { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
