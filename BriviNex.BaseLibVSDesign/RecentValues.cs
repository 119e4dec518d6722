using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// Values that the editors used last, which the next edit starts from.
    /// </summary>
    public static class RecentValues
    {
        /// <summary>
        /// The computer used last (an OPC Classic server's location, an OPC UA endpoint's host);
        /// null when not set.
        /// </summary>
        [CanBeNull]
        public static string ComputerName { get; set; }
    }
}
