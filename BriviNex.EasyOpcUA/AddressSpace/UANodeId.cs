using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.AddressSpace
{
    /// <summary>
    /// Identifies a node of a server by its expanded text, e.g. "ns=4;s=Register"; equal ids have
    /// equal texts.
    /// </summary>
    public class UANodeId
    {
        [NotNull] private string _expandedText = "";

        /// <summary>
        /// The expanded text of the id, as <see cref="UANodeDescriptor"/> reads it; empty at first.
        /// </summary>
        /// <exception cref="System.FormatException">The text is not an expanded node id.</exception>
        [NotNull]
        public string ExpandedText
        {
            get { return _expandedText; }
            set { _expandedText = new UANodeDescriptor(value).NodeIdExpandedText; }
        }

        public override bool Equals(object obj)
        {
            return obj is UANodeId other && other.ExpandedText == ExpandedText;
        }

        public override int GetHashCode()
        {
            return ExpandedText.GetHashCode();
        }

        public override string ToString()
        {
            return ExpandedText;
        }
    }
}
