using System.ComponentModel;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA.Engine
{
    /// <summary>
    /// Parameters of one client's engine.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UAClientParameters
    {
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UASessionParameters SessionParameters { get; } = new UASessionParameters();
    }

    /// <summary>
    /// Parameters of the sessions with the servers.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UASessionParameters
    {
        /// <summary>
        /// Whether the host of the endpoint must be in the server certificate's domains.
        /// </summary>
        [DefaultValue(true)]
        public bool CheckEndpointDomain { get; set; } = true;

        /// <summary>
        /// The interval of the keep-alive reads while a debugger is attached, in milliseconds.
        /// </summary>
        [DefaultValue(0)]
        public int KeepAliveIntervalDebug { get; set; }

        /// <summary>
        /// How long to wait before a failed session is tried again, in milliseconds.
        /// </summary>
        [DefaultValue(0)]
        public int RetrialDelay { get; set; }
    }
}
