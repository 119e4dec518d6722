using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// Edits a <see cref="HashSet{T}"/>: adds and removes its members and edits each. A set has
    /// no order, so its members are not moved up and down.
    /// </summary>
    public class HashSetEditor<T> : CollectionEditor2
    {
        public HashSetEditor()
            : base(typeof(HashSet<T>))
        {
            SupportOrdering = false;
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(T);
        }

        protected override object[] GetItems(object editValue)
        {
            return editValue is HashSet<T> hashSet ? hashSet.Cast<object>().ToArray() : base.GetItems(editValue);
        }

        /// <returns>The same set, refilled with the items.</returns>
        protected override object SetItems(object editValue, object[] value)
        {
            if (!(editValue is HashSet<T> hashSet))
                return base.SetItems(editValue, value);
            hashSet.Clear();
            hashSet.UnionWith(value.Cast<T>());
            return hashSet;
        }
    }
}
