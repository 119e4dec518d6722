using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Connectivity.Point.Internal
{
    /// <summary>
    /// The service of a connectivity that makes the parameters of subscribing, reading and writing
    /// its points, with their defaults, for the user to edit.
    /// </summary>
    public interface IPointParametersService
    {
        /// <returns>New parameters of subscribing a point of the type; null where it takes none.</returns>
        [CanBeNull]
        object CreateSubscribeParameters([NotNull] Type pointType);

        /// <returns>New parameters of reading a point of the type; null where it takes none.</returns>
        [CanBeNull]
        object CreateReadParameters([NotNull] Type pointType);

        /// <returns>New parameters of writing a point of the type; null where it takes none.</returns>
        [CanBeNull]
        object CreateWriteParameters([NotNull] Type pointType);
    }
}
