using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Persistence
{
    /// <summary>
    /// A store of object instances.
    /// </summary>
    public interface IInstanceRepository
    {
        /// <summary>
        /// The stored instances that are assignable to the type, in the order they were added.
        /// </summary>
        [NotNull, ItemNotNull]
        IEnumerable<object> GetInstances([NotNull] Type type);

        /// <summary>
        /// Stores the instance.
        /// </summary>
        void Add([NotNull] object instance);
    }
}
