using System.ComponentModel;
using System.Drawing.Design;

namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// The kinds of elements that browsing OPC UA shows, each with its icon.
    /// </summary>
    [Editor("BriviNex.EasyOpc.UA.Design.UAElementTypeEditor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
    public enum UAElementType
    {
        Host,
        Endpoint,
        Node,
        Attribute,
    }
}
