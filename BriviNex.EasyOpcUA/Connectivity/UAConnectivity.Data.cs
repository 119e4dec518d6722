using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpc.UA.Connectivity
{
    /// <summary>
    /// Reading and writing node values, and the parameters of subscribing and reading them.
    /// </summary>
    public partial class UAConnectivity : IPointParametersService, IReadPointService, IWritePointService
    {
        public object CreateSubscribeParameters(Type pointType)
        {
            return pointType == typeof(UANodePoint) ? new UAMonitoringParameters() : null;
        }

        public object CreateReadParameters(Type pointType)
        {
            return pointType == typeof(UANodePoint) ? new UAReadParameters() : null;
        }

        /// <returns>Null: a value is written without parameters.</returns>
        public object CreateWriteParameters(Type pointType)
        {
            return null;
        }

        /// <param name="parameters">A <see cref="UAReadParameters"/>; null for its defaults.</param>
        /// <exception cref="UAException">No server answers at the endpoint, it lacks the node, or
        /// the node's status is bad (e.g. it has no value yet).</exception>
        public object ReadPoint(object point, object parameters)
        {
            UANodePoint nodePoint = NodePointOf(point);
            int maximumAge = ((UAReadParameters)parameters ?? new UAReadParameters()).MaximumAge;
            UAAttributeData attributeData = _client.Read(nodePoint.EndpointDescriptor, nodePoint.NodeDescriptor, maximumAge);
            if (attributeData.StatusCode.InternalValue >= 0x80000000)
                throw new UAException($"The node \"{nodePoint.NodeDescriptor}\" has no good value: {StatusText(attributeData.StatusCode)}.", attributeData.StatusCode);
            return attributeData.Value;
        }

        /// <exception cref="UAException">No server answers at the endpoint, it lacks the node, or
        /// the node can't be written.</exception>
        public void WritePoint(object point, object parameters, object value)
        {
            UANodePoint nodePoint = NodePointOf(point);
            _client.WriteValue(nodePoint.EndpointDescriptor, nodePoint.NodeDescriptor, value);
        }

        /// <exception cref="ArgumentException">The point is not a whole node point.</exception>
        [NotNull]
        private static UANodePoint NodePointOf([NotNull] object point)
        {
            if (!(point is UANodePoint nodePoint) || nodePoint.EndpointDescriptor == null || nodePoint.NodeDescriptor == null)
                throw new ArgumentException($"\"{point}\" is not an OPC UA node with its endpoint.", nameof(point));
            return nodePoint;
        }

        /// <returns>The severity of the status (Good, Uncertain or Bad), with the code where it is not Good.</returns>
        [NotNull]
        private static string StatusText(UAStatusCode statusCode)
        {
            uint severity = statusCode.InternalValue >> 30;
            return severity == 0 ? "Good" : (severity == 1 ? "Uncertain " : "Bad ") + statusCode;
        }
    }
}
