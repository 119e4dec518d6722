using System;

namespace BriviNex.BaseLib.Connectivity
{
    /// <summary>
    /// A connectivity gives access to the points of a data source. Its abilities are services that
    /// <see cref="IServiceProvider.GetService"/> gives, e.g.
    /// <see cref="Point.Internal.ISubscribePointService"/>.
    /// </summary>
    public interface IConnectivity : IServiceProvider
    {
    }
}
