using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Navigation;

namespace BriviNex.EasyOpc.DataAccess
{
    /// <summary>
    /// Describes an OPC DA item by its id, and where it is in the server's address space.
    /// </summary>
    [Serializable]
    public class DAItemDescriptor
    {
        public DAItemDescriptor([NotNull] string itemId)
            : this(itemId, null)
        {
        }

        public DAItemDescriptor([NotNull] string itemId, [CanBeNull] BrowsePath browsePath)
        {
            ItemId = itemId;
            BrowsePath = browsePath;
        }

        [NotNull]
        public string ItemId { get; }

        [CanBeNull]
        public BrowsePath BrowsePath { get; }

        public override string ToString()
        {
            return ItemId;
        }
    }
}
