// Stand-in for the editing context of the Visual Studio WPF designer API (Microsoft.Windows.Design,
// which no registry serves): the context items (e.g. the selection) and the services that the
// designer hands to its extensions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Windows.Design
{
    /// <summary>
    /// What the designer shares with its extensions: context items and services.
    /// </summary>
    public class EditingContext
    {
        private ContextItemManager _items;
        private ServiceManager _services;

        public ContextItemManager Items => _items ?? (_items = CreateContextItemManager());

        public ServiceManager Services => _services ?? (_services = CreateServiceManager());

        /// <summary>
        /// Makes the context items, once, on their first use; a subclass may give others.
        /// </summary>
        protected virtual ContextItemManager CreateContextItemManager()
        {
            return new ContextItemManager();
        }

        /// <summary>
        /// Makes the services, once, on their first use; a subclass may share another context's.
        /// </summary>
        protected virtual ServiceManager CreateServiceManager()
        {
            return new ServiceManager();
        }
    }

    /// <summary>
    /// A piece of state of the designer kept in its context, e.g. the selection.
    /// </summary>
    public abstract class ContextItem
    {
        /// <summary>
        /// The type under which the context keeps the item.
        /// </summary>
        public abstract Type ItemType { get; }
    }

    /// <summary>
    /// The context items, one of each type.
    /// </summary>
    public class ContextItemManager : IEnumerable<ContextItem>
    {
        private readonly Dictionary<Type, ContextItem> _items = new Dictionary<Type, ContextItem>();

        /// <returns>The item of the type; a new, empty one when none was set.</returns>
        public T GetValue<T>() where T : ContextItem, new()
        {
            if (!_items.TryGetValue(typeof(T), out ContextItem item))
                _items[typeof(T)] = item = new T();
            return (T)item;
        }

        /// <summary>
        /// Puts the item in place of the one of its type.
        /// </summary>
        public void SetValue(ContextItem item)
        {
            _items[item.ItemType] = item;
        }

        public IEnumerator<ContextItem> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The services of the designer, by type.
    /// </summary>
    public class ServiceManager
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <returns>The service; null when the designer offers none of the type.</returns>
        public T GetService<T>() where T : class
        {
            _services.TryGetValue(typeof(T), out object service);
            return service as T;
        }
    }
}
