/*
 * Wraps a value with an editable name for a property grid. Through ICustomTypeDescriptor, it
 * reports the wrapped value's attributes, events and properties plus its own "(Name)" property in
 * the "Design" category. GetPropertyOwner sends edits of that Name property to the wrapper and all
 * other edits to the value. Renames go through PropertyValueChanging, whose handlers can cancel
 * them. Dispose drops the value and raises Disposed once.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// NamedValue
    /// </summary>
    internal class NamedValue : ICustomTypeDescriptor, IDisposable
    {
        [NotNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        [CanBeNull]
        private object _value;

        [field: NonSerialized]
        public event EventHandler<PropertyValueChangingCancelEventArgs> PropertyValueChanging;

        /// <summary>
        /// Describes this class's own Name property, shown as "(Name)". GetPropertyOwner and
        /// AddPropertyDescriptor recognise it by its name.
        /// </summary>
        [NotNull]
        private readonly PropertyDescriptor _nameProperty = TypeDescriptor.CreateProperty(typeof(NamedValue), "Name",
            typeof(string), new CategoryAttribute("Design"), new DisplayNameAttribute("(Name)"));

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedValue"/> class.
        /// </summary>
        public NamedValue([NotNull] string name, [NotNull] object value)
        {
            // This assignment goes through the setter, but no handler can be attached yet, so the
            // initial name cannot be cancelled.
            Name = name;
            _value = value;
        }

        [NotNull]
        [InvalidValue(null, typeof(ArgumentNullException))]
        public string Name
        {
            get { return _name; }

            set
            {
                // Assigning the same name raises no event.
                if (_name != value)
                {
                    var e = new PropertyValueChangingCancelEventArgs("Name", _name, value);
                    PropertyValueChanging?.Invoke(this, e);
                    // The name changes only if no handler set Cancel.
                    if (!e.Cancel)
                        _name = value;
                }
            }
        }

        [NotNull]
        public object Value
        {
            // Once the value is null, for example after Dispose, a fresh object is returned, so
            // descriptor calls still have a non-null target.
            get { return _value ?? new object(); }
        }

        [field: NonSerialized]
        public event EventHandler<EventArgs> Disposed;

        private bool _disposed;

        /// <summary>
        /// Repeated calls do nothing, so Disposed is raised at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _value = null;

                _disposed = true;

                Disposed?.Invoke(this, new EventArgs());
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #region ICustomTypeDescriptor interface.

        [CanBeNull]
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this.Value);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this.Value);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this.Value);
        }

        public TypeConverter GetConverter()
        {
            // Reports no converter for the wrapper, instead of passing through to the value.
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(Value);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(Value);
        }

        [CanBeNull]
        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        [CanBeNull]
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this.Value);
        }

        [CanBeNull]
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this.Value, attributes);
        }

        [CanBeNull]
        public PropertyDescriptorCollection GetProperties()
        {
            // The wrapped value's properties are returned with the wrapper's Name appended.
            return AddPropertyDescriptor(TypeDescriptor.GetProperties(this.Value), _nameProperty);
        }

        [CanBeNull]
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return AddPropertyDescriptor(TypeDescriptor.GetProperties(this.Value, attributes), _nameProperty);
        }

        [CanBeNull]
        public object GetPropertyOwner([CanBeNull] PropertyDescriptor pd)
        {
            // A null descriptor compares as not equal and goes to the value.
            if (string.Equals(pd?.Name, _nameProperty.Name))
                return this;
            return Value;
        }

        #endregion

        /// <summary>
        /// Copies the descriptors, wraps any that share the added descriptor's name in
        /// HiddenNamePropertyDescriptor, and puts the added one last. Example: [Name, Width]
        /// becomes [HiddenNamePropertyDescriptor(Name), Width, (Name)].
        /// </summary>
        [NotNull]
        private static PropertyDescriptorCollection AddPropertyDescriptor(
            [CanBeNull] PropertyDescriptorCollection propertyDescriptors,
            [NotNull] PropertyDescriptor addedPropertyDescriptor)
        {
            var propertyList = new List<PropertyDescriptor>();

            if (propertyDescriptors != null)
            {
                foreach (var pd in propertyDescriptors.Cast<PropertyDescriptor>())
                {
                    if (pd != null)
                    {
                        if (string.Equals(addedPropertyDescriptor.Name, pd.Name))
                        {
                            // Name property hiding.
                            propertyList.Add(new HiddenNamePropertyDescriptor(pd));
                        }
                        else
                        {
                            propertyList.Add(pd);
                        }
                    }
                }
            }

            propertyList.Add(addedPropertyDescriptor);

            return new PropertyDescriptorCollection(propertyList.ToArray());
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
