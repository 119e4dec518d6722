using System.ComponentModel;

namespace BriviNex.EasyOpc.Forms.DataAccess.Components
{
    /// <summary>
    /// The configuration of the OPC DA client, as a component. Only its type is used so far, to
    /// find its assembly.
    /// </summary>
    public class EasyDAClientConfiguration : Component
    {
    }
}
