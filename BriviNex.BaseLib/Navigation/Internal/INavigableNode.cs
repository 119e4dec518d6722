using JetBrains.Annotations;

namespace BriviNex.BaseLib.Navigation.Internal
{
    /// <summary>
    /// A node of an address space that can be navigated to. Two nodes that stand for the same node
    /// of the address space are equal (<see cref="object.Equals(object)"/>), so that a node made
    /// elsewhere is found again among the browsed ones.
    /// </summary>
    public interface INavigableNode
    {
        /// <summary>
        /// The text that shows the node.
        /// </summary>
        [NotNull]
        string DisplayName { get; }

        /// <summary>
        /// The node above this one; null for a top node.
        /// </summary>
        [CanBeNull]
        INavigableNode Parent { get; }

        /// <summary>
        /// Whether the node has no children, so that it is not browsed.
        /// </summary>
        bool IsLeaf { get; }
    }
}
