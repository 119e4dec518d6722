using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// How the server monitors an item.
    /// </summary>
    [Serializable]
    public class UAMonitoringParameters
    {
        /// <summary>
        /// Samples the value each 1000 milliseconds.
        /// </summary>
        public UAMonitoringParameters()
            : this(1000)
        {
        }

        /// <param name="samplingInterval">How often the value is sampled, in milliseconds.</param>
        public UAMonitoringParameters(int samplingInterval)
        {
            SamplingInterval = samplingInterval;
        }

        /// <summary>
        /// How often the value is sampled, in milliseconds.
        /// </summary>
        [Editor("BriviNex.EasyOpc.Design.OpcNonZeroMillisecondsInt32Editor, BriviNex.EasyOpcVSDesign", typeof(UITypeEditor))]
        public int SamplingInterval { get; set; }

        public override string ToString()
        {
            return $"Sampling interval {SamplingInterval} ms";
        }
    }
}
