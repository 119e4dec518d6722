using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// Describes an OPC UA node by its expanded node id text: an optional namespace URI
    /// ("nsu=URI;"), an optional namespace index ("ns=4;"), then the identifier with its type:
    /// "s=" string, "i=" numeric, "g=" GUID or "b=" opaque. Where both the URI and the index are
    /// given, the URI decides. An empty text describes no node.
    /// </summary>
    [Serializable]
    [Editor("BriviNex.EasyOpc.UA.Design.UANodeDescriptorEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public class UANodeDescriptor
    {
        /// <exception cref="FormatException">The text is not an expanded node id, nor empty.</exception>
        public UANodeDescriptor([NotNull] string nodeIdExpandedText)
        {
            NodeIdExpandedText = nodeIdExpandedText;
            if (nodeIdExpandedText.Length == 0)
                return;
            string rest = nodeIdExpandedText;
            if (rest.StartsWith("nsu=", StringComparison.Ordinal))
            {
                int end = rest.IndexOf(';');
                if (end < 0)
                    throw new FormatException($"The node id \"{nodeIdExpandedText}\" has a namespace URI but no identifier.");
                NamespaceUriString = rest.Substring(4, end - 4);
                rest = rest.Substring(end + 1);
            }
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int end = rest.IndexOf(';');
                if (end < 0 || !int.TryParse(rest.Substring(3, end - 3), NumberStyles.None, CultureInfo.InvariantCulture, out int namespaceIndex))
                    throw new FormatException($"The node id \"{nodeIdExpandedText}\" has no valid namespace index.");
                NamespaceIndex = namespaceIndex;
                rest = rest.Substring(end + 1);
            }
            if (rest.Length < 3 || rest[1] != '=' || "sigb".IndexOf(rest[0]) < 0
                || (rest[0] == 'i' && !uint.TryParse(rest.Substring(2), NumberStyles.None, CultureInfo.InvariantCulture, out _)))
                throw new FormatException($"The node id \"{nodeIdExpandedText}\" has no valid identifier.");
            Identifier = rest;
        }

        /// <summary>
        /// A copy of the node descriptor.
        /// </summary>
        public UANodeDescriptor([NotNull] UANodeDescriptor nodeDescriptor)
            : this(nodeDescriptor.NodeIdExpandedText)
        {
        }

        /// <summary>
        /// The text that the node was described with.
        /// </summary>
        [NotNull]
        public string NodeIdExpandedText { get; }

        /// <summary>
        /// The namespace URI, or null where the text gives none.
        /// </summary>
        [CanBeNull]
        public string NamespaceUriString { get; }

        /// <summary>
        /// The namespace index; 0 where the text gives none.
        /// </summary>
        public int NamespaceIndex { get; }

        /// <summary>
        /// The identifier with its type, e.g. "s=Name" or "i=12"; empty where the descriptor
        /// describes no node.
        /// </summary>
        [NotNull]
        public string Identifier { get; } = "";

        /// <summary>
        /// Whether the descriptor describes no node (its text is empty).
        /// </summary>
        public bool IsNull => NodeIdExpandedText.Length == 0;

        public static implicit operator UANodeDescriptor([CanBeNull] string nodeIdExpandedText)
        {
            return nodeIdExpandedText == null ? null : new UANodeDescriptor(nodeIdExpandedText);
        }

        public override string ToString()
        {
            return NodeIdExpandedText;
        }
    }
}
