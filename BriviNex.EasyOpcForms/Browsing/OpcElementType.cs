using System.ComponentModel;
using System.Drawing.Design;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// The kinds of elements that browsing OPC Classic shows, each with its icon.
    /// </summary>
    [Editor("BriviNex.EasyOpc.Design.OpcElementTypeEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public enum OpcElementType
    {
        LocalMachine,
        Server,
        Item,
        Property,
        Branch,
        Leaf,
        AccessPathBranch,
        NamespaceBranch,
        AccessPathLeaf,
        NamespaceLeaf,
        ItemPropertyCollection,
        TransientOpc,
    }
}
