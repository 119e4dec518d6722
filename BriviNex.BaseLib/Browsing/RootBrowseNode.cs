namespace BriviNex.BaseLib.Browsing
{
    /// <summary>
    /// The root of a browsed tree; all roots are equal.
    /// </summary>
    public sealed class RootBrowseNode
    {
        public override bool Equals(object obj)
        {
            return obj is RootBrowseNode;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
