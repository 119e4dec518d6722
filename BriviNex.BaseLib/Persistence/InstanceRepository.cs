/*
 * Keeps the added instances in a list, in the order they were added, and answers each query by
 * filtering that list by runtime type; a null type or instance throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Persistence
{
    /// <summary>
    /// A store of object instances kept in a list.
    /// </summary>
    public class InstanceRepository : IInstanceRepository
    {
        [NotNull] private readonly List<object> _instances = new List<object>();

        public IEnumerable<object> GetInstances(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            // Instances of subclasses or implementers match too; ToList returns a snapshot, so
            // later adds do not change a sequence already returned.
            return _instances.Where(type.IsInstanceOfType).ToList();
        }

        public void Add(object instance)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            // Duplicates are not checked, so an instance added twice is returned twice.
            _instances.Add(instance);
        }
    }
}
