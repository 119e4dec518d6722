namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// How the server monitors an item.
    /// </summary>
    public class UAMonitoringParameters
    {
        /// <param name="samplingInterval">How often the value is sampled, in milliseconds.</param>
        public UAMonitoringParameters(int samplingInterval)
        {
            SamplingInterval = samplingInterval;
        }

        /// <summary>
        /// How often the value is sampled, in milliseconds.
        /// </summary>
        public int SamplingInterval { get; }
    }
}
