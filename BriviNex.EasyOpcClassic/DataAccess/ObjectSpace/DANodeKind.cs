namespace BriviNex.EasyOpc.DataAccess.ObjectSpace
{
    /// <summary>
    /// The kinds of nodes of an OPC DA server's address space.
    /// </summary>
    public enum DANodeKind
    {
        /// <summary>
        /// An item, which has a value.
        /// </summary>
        Tag,

        /// <summary>
        /// A branch of a hierarchical address space.
        /// </summary>
        Branch,

        /// <summary>
        /// The one branch of a flat address space.
        /// </summary>
        FlatBranch,
    }
}
