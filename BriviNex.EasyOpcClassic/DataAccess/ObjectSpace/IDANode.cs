using System.ComponentModel;
using System.Drawing.Design;
using BriviNex.BaseLib.ObjectSpace;

namespace BriviNex.EasyOpc.DataAccess.ObjectSpace
{
    /// <summary>
    /// A node of an OPC DA server's address space, of its kind.
    /// </summary>
    [Editor("BriviNex.EasyOpc.Design.DataAccess.IDANodeEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public interface IDANode : INode
    {
        DANodeKind NodeKind { get; }
    }
}
