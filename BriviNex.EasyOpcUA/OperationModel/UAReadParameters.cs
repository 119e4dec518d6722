using System;

namespace BriviNex.EasyOpc.UA.OperationModel
{
    /// <summary>
    /// How a node's value is read.
    /// </summary>
    [Serializable]
    public class UAReadParameters
    {
        /// <summary>
        /// How old, in milliseconds, a value from the server's cache may be; 0 (the default) reads
        /// the device.
        /// </summary>
        public int MaximumAge { get; set; }

        public override string ToString()
        {
            return $"Maximum age {MaximumAge} ms";
        }
    }
}
