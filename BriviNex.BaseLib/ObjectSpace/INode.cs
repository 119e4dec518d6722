using JetBrains.Annotations;

namespace BriviNex.BaseLib.ObjectSpace
{
    /// <summary>
    /// A node of an object space, known by its name.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// The name of the node; empty where it has none.
        /// </summary>
        [CanBeNull]
        string Name { get; }
    }
}
