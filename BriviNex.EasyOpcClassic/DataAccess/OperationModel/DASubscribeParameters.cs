using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BriviNex.EasyOpc.DataAccess.OperationModel
{
    /// <summary>
    /// How an item is subscribed.
    /// </summary>
    [Serializable]
    public class DASubscribeParameters
    {
        /// <summary>
        /// How often the item is read, in milliseconds; 1000 by default.
        /// </summary>
        [Editor("BriviNex.EasyOpc.Design.OpcNonZeroMillisecondsInt32Editor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
        public int UpdateRate { get; set; } = 1000;

        public override string ToString()
        {
            return $"Update rate {UpdateRate} ms";
        }
    }
}
