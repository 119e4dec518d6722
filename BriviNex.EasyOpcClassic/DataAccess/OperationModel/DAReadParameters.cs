using System;

namespace BriviNex.EasyOpc.DataAccess.OperationModel
{
    /// <summary>
    /// How an item is read.
    /// </summary>
    [Serializable]
    public class DAReadParameters
    {
        /// <summary>
        /// How old, in milliseconds, a value from the server's cache may be; 0 (the default) reads
        /// the device.
        /// </summary>
        public int ValueAge { get; set; }

        public override string ToString()
        {
            return $"Value age {ValueAge} ms";
        }
    }
}
