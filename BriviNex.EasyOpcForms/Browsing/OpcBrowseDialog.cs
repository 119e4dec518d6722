using System.ComponentModel;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// The dialog that browses OPC Classic servers. Only its type is used so far, to find its
    /// assembly.
    /// </summary>
    public class OpcBrowseDialog : Component
    {
    }
}
