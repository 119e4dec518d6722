using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Persistence
{
    /// <summary>
    /// Wraps a store of instances and creates an instance only when one is asked for: when the
    /// store has no instance of a concrete type with a public parameterless constructor, it makes
    /// one, adds it to the store and gives it.
    /// </summary>
    public class DeferredInstanceInjector : IInstanceRepository
    {
        [NotNull] private readonly IInstanceRepository _inner;

        public DeferredInstanceInjector([NotNull] IInstanceRepository inner)
        {
            _inner = inner;
        }

        public IEnumerable<object> GetInstances(Type type)
        {
            List<object> instances = _inner.GetInstances(type).ToList();
            if (instances.Count != 0 || type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(Type.EmptyTypes) == null)
                return instances;
            object instance = Activator.CreateInstance(type);
            _inner.Add(instance);
            return new[] { instance };
        }

        public void Add(object instance)
        {
            _inner.Add(instance);
        }
    }
}
