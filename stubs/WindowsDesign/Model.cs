// Stand-in for the model of the Visual Studio WPF designer API (Microsoft.Windows.Design.Model,
// which no registry serves): the items and properties through which the designer edits XAML. The
// designer gives out subclasses of these; the extensions override them too.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;

namespace Microsoft.Windows.Design.Model
{
    /// <summary>
    /// An object of the edited XAML.
    /// </summary>
    public abstract class ModelItem : INotifyPropertyChanged
    {
        public abstract ModelProperty Content { get; }

        public abstract EditingContext Context { get; }

        public abstract ModelEventCollection Events { get; }

        public abstract Type ItemType { get; }

        public abstract string Name { get; set; }

        public abstract ModelItem Parent { get; }

        public abstract ModelPropertyCollection Properties { get; }

        public abstract ModelItem Root { get; }

        /// <summary>
        /// The property whose value this item is; null for the root.
        /// </summary>
        public abstract ModelProperty Source { get; }

        public abstract ViewItem View { get; }

        public abstract event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts a change of the XAML that is undone as one step.
        /// </summary>
        public abstract ModelEditingScope BeginEdit();

        public abstract ModelEditingScope BeginEdit(string description);

        public abstract IEnumerable<object> GetAttributes(Type attributeType);

        /// <summary>
        /// The object that the designer built for this item.
        /// </summary>
        public abstract object GetCurrentValue();
    }

    /// <summary>
    /// A property of a model item.
    /// </summary>
    public abstract class ModelProperty
    {
        public abstract Type AttachedOwnerType { get; }

        public abstract ModelItemCollection Collection { get; }

        public abstract object ComputedValue { get; set; }

        public abstract object DefaultValue { get; }

        public abstract ModelItemDictionary Dictionary { get; }

        public abstract bool IsAttached { get; }

        public abstract bool IsBrowsable { get; }

        public abstract bool IsCollection { get; }

        public abstract bool IsDictionary { get; }

        public abstract bool IsReadOnly { get; }

        public abstract bool IsSet { get; }

        public abstract string Name { get; }

        public abstract ModelItem Parent { get; }

        public abstract Type PropertyType { get; }

        public abstract ModelItem Value { get; }

        public abstract void ClearValue();

        public abstract IEnumerable<object> GetAttributes(Type attributeType);

        /// <returns>The model item of the value set.</returns>
        public abstract ModelItem SetValue(object value);
    }

    /// <summary>
    /// A model item that is a collection of model items.
    /// </summary>
    public abstract class ModelItemCollection : ModelItem, IEnumerable<ModelItem>
    {
        public abstract int Count { get; }

        public abstract ModelItem this[int index] { get; }

        public abstract ModelItem Add(object value);

        public abstract bool Remove(ModelItem item);

        public abstract bool Contains(ModelItem item);

        public abstract void Clear();

        public abstract IEnumerator<ModelItem> GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A model item that is a dictionary of model items.
    /// </summary>
    public abstract class ModelItemDictionary : ModelItem
    {
    }

    /// <summary>
    /// The properties of a model item.
    /// </summary>
    public abstract class ModelPropertyCollection
    {
        /// <returns>The property; null when the item has none of the name.</returns>
        public abstract ModelProperty Find(string name);

        /// <exception cref="ArgumentException">The item has no property of the name.</exception>
        public ModelProperty this[string name] => Find(name) ?? throw new ArgumentException("No property \"" + name + "\".", nameof(name));

        /// <returns>The property, e.g. an attached one; null when the item has none.</returns>
        public abstract ModelProperty Find(PropertyIdentifier identifier);
    }

    /// <summary>
    /// A change of the XAML; disposed without Complete, it is undone.
    /// </summary>
    public abstract class ModelEditingScope : IDisposable
    {
        public abstract void Complete();

        /// <summary>
        /// Shows the changes made so far in the designer, without ending the scope.
        /// </summary>
        public virtual void Update()
        {
        }

        public abstract void Dispose();
    }

    /// <summary>
    /// Sets up a new item that the user dropped from the toolbox, e.g. its default values.
    /// </summary>
    public class DefaultInitializer : Features.FeatureProvider
    {
        public virtual void InitializeDefaults(ModelItem item)
        {
        }

        public virtual void InitializeDefaults(ModelItem item, EditingContext context)
        {
            InitializeDefaults(item);
        }
    }

    /// <summary>
    /// The events of a model item.
    /// </summary>
    public abstract class ModelEventCollection
    {
    }

    /// <summary>
    /// The visual of a model item on the design surface.
    /// </summary>
    public abstract class ViewItem
    {
    }
}
