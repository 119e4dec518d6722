using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Collections
{
    /// <summary>
    /// A list that tells its items apart by reference, also items whose Equals says otherwise.
    /// </summary>
    internal class ArrayReferenceList
    {
        [NotNull] private readonly List<object> _items = new List<object>();

        public int Count => _items.Count;

        public void Add([CanBeNull] object item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Removes the first occurrence of the very item.
        /// </summary>
        public void Remove([CanBeNull] object item)
        {
            int index = _items.FindIndex(element => ReferenceEquals(element, item));
            if (index >= 0)
                _items.RemoveAt(index);
        }

        public bool Contains([CanBeNull] object item)
        {
            return _items.Exists(element => ReferenceEquals(element, item));
        }

        public void CopyTo([NotNull] Array array, int index)
        {
            ((System.Collections.ICollection)_items).CopyTo(array, index);
        }
    }
}
