using System;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.EasyOpc.DataAccess.OperationModel;

namespace BriviNex.EasyOpc.DataAccess.Connectivity
{
    /// <summary>
    /// Reading and writing items, and the parameters of subscribing and reading them.
    /// </summary>
    public partial class DAConnectivity : IPointParametersService, IReadPointService, IWritePointService
    {
        public object CreateSubscribeParameters(Type pointType)
        {
            return pointType == typeof(DAItemPoint) ? new DASubscribeParameters() : null;
        }

        public object CreateReadParameters(Type pointType)
        {
            return pointType == typeof(DAItemPoint) ? new DAReadParameters() : null;
        }

        /// <returns>Null: an item is written without parameters.</returns>
        public object CreateWriteParameters(Type pointType)
        {
            return null;
        }

        /// <param name="parameters">A <see cref="DAReadParameters"/>; null for its defaults.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">The server does not answer, or has no such item.</exception>
        public object ReadPoint(object point, object parameters)
        {
            DAItemPoint itemPoint = ItemPointOf(point);
            int valueAge = ((DAReadParameters)parameters ?? new DAReadParameters()).ValueAge;
            return _client.ReadItem(itemPoint.ServerDescriptor, itemPoint.ItemDescriptor, valueAge).Value;
        }

        /// <exception cref="System.Runtime.InteropServices.COMException">The server does not answer,
        /// has no such item, or does not let it be written.</exception>
        public void WritePoint(object point, object parameters, object value)
        {
            DAItemPoint itemPoint = ItemPointOf(point);
            _client.WriteItemValue(itemPoint.ServerDescriptor, itemPoint.ItemDescriptor, value);
        }

        /// <exception cref="ArgumentException">The point is not a whole item point.</exception>
        [NotNull]
        private static DAItemPoint ItemPointOf([NotNull] object point)
        {
            if (!(point is DAItemPoint itemPoint) || itemPoint.ServerDescriptor == null || itemPoint.ItemDescriptor == null)
                throw new ArgumentException($"\"{point}\" is not an OPC DA item with its server.", nameof(point));
            return itemPoint;
        }
    }
}
