using JetBrains.Annotations;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// A node of an OPC DA server's address space, as browsing gives it: a branch or an item.
    /// </summary>
    public class DANodeElement
    {
        public DANodeElement([NotNull] string name, [NotNull] string itemId, bool isBranch)
        {
            Name = name;
            ItemId = itemId;
            IsBranch = isBranch;
        }

        [NotNull]
        public string Name { get; }

        [NotNull]
        public string ItemId { get; }

        public bool IsBranch { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
