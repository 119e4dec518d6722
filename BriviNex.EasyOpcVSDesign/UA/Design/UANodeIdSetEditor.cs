using JetBrains.Annotations;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Drawing;
using BriviNex.EasyOpc.UA.AddressSpace;
using BriviNex.EasyOpc.UA.Forms.Browsing;

namespace BriviNex.EasyOpc.UA.Design
{
    /// <summary>
    /// Editor for collection of <see cref="UANodeId"/>.
    /// </summary>
    public class UANodeIdSetEditor : HashSetEditor<UANodeId>
    {
    }
}
