using System;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.UA
{
    /// <summary>
    /// An OPC UA operation failed with a bad status.
    /// </summary>
    [Serializable]
    public class UAException : Exception
    {
        public UAException([NotNull] string message, UAStatusCode statusCode)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public UAStatusCode StatusCode { get; }
    }
}
