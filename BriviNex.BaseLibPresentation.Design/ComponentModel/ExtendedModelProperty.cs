/*
 * Adapts a plain PropertyDescriptor to the designer's ModelProperty model, for one property of a
 * parent ModelItem. The current value is kept as a ModelItem built by ExtendedModelItem.Create
 * from the raw value, and most of the state flags (collection, dictionary, set) are read from that
 * wrapper. Name, type, browsability and read-only state come straight from the descriptor.
 * SetValue and the ComputedValue setter also hand the raw value to
 * ComponentModelDesignUtilities.SaveExtendedModelProperty. SetInitialValue fills the value without
 * that save, so it suits loading state that already exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class ExtendedModelProperty : ModelProperty
    {
        [NotNull]
        private readonly ModelItem _parent;
        [CanBeNull]
        private object _defaultValue;
        [NotNull]
        private readonly PropertyDescriptor _propertyDescriptor;
        [CanBeNull]
        private ModelItem _value;

        public ExtendedModelProperty([NotNull] ModelItem parent, [NotNull] PropertyDescriptor propertyDescriptor)
        {
            _parent = parent;
            // The instance itself marks the default value as "not looked up yet", because null is
            // a legitimate result: the attribute may be missing or may hold null.
            _defaultValue = this;
            _propertyDescriptor = propertyDescriptor;
        }

        public override Type AttachedOwnerType
        {
            // This is the runtime type of the parent ModelItem object, not the type of the
            // component that property belongs to.
            get { return _parent.GetType(); }
        }

        public override ModelItemCollection Collection
        {
            get { return Value as ModelItemCollection; }
        }

        public override object ComputedValue
        {
            // Unwraps the stored model item, giving null while no value is set. The setter routes
            // through SetValue, so assignments here are also saved.
            get { return Value?.GetCurrentValue(); }
            set { SetValue(value); }
        }

        public override object DefaultValue
        {
            get
            {
                // The lookup runs on first read only, and its result is cached even when null. A
                // DefaultValueAttribute subclass is not found, because GetAttributes matches exact
                // types.
                if (_defaultValue == this)
                {
                    // See if it is defined in the descriptor
                    var defaultValueAttribute = GetAttributes(typeof(DefaultValueAttribute))?.FirstOrDefault() as
                        DefaultValueAttribute;
                    _defaultValue = defaultValueAttribute?.Value;
                }

                return _defaultValue;
            }
        }

        public override ModelItemDictionary Dictionary
        {
            get { return Value as ModelItemDictionary; }
        }

        public override bool IsAttached
        {
            get { return false; }
        }

        public override bool IsBrowsable
        {
            get { return _propertyDescriptor.IsBrowsable; }
        }

        public override bool IsCollection
        {
            get { return Value is ModelItemCollection; }
        }

        public override bool IsDictionary
        {
            get { return Value is ModelItemDictionary; }
        }

        public override bool IsReadOnly
        {
            get { return _propertyDescriptor.IsReadOnly; }
        }

        public override bool IsSet
        {
            // Any non-null value counts as set, including one loaded through SetInitialValue or
            // one equal to DefaultValue.
            get { return Value != null; }
        }

        public override string Name
        {
            get { return _propertyDescriptor.Name; }
        }

        public override ModelItem Parent
        {
            get { return _parent; }
        }

        public override Type PropertyType
        {
            get { return _propertyDescriptor.PropertyType; }
        }

        public override ModelItem Value
        {
            get { return _value; }
        }

        public override void ClearValue()
        {
            // On a read-only property the call is silently ignored rather than throwing.
            if (!IsReadOnly)
                SetValue(null);
        }

        public override IEnumerable<object> GetAttributes(Type attributeType)
        {
            // Matches by exact runtime type, not assignability, so derived attribute types are
            // skipped. An empty sequence comes back when nothing matches.
            return _propertyDescriptor.Attributes.Cast<object>().Where(attribute => attribute?.GetType() == attributeType);
        }

        public override ModelItem SetValue(object value)
        {
            if (value == null)
            {
                _value = null;
            }
            else
            {
                // The wrapper is built for the value's runtime type, which may be more derived
                // than PropertyType.
                _value = ExtendedModelItem.Create(this, value.GetType(), value, _parent);
            }

            // This runs after _value is replaced and receives the raw value, which may be null
            // when clearing.
            ComponentModelDesignUtilities.SaveExtendedModelProperty(this, value);

            return _value;
        }

        [CanBeNull]
        internal ModelItem SetInitialValue([CanBeNull] object value)
        {
            // This mirrors SetValue but skips the save step.
            if (value == null)
            {
                _value = null;
            }
            else
            {
                _value = ExtendedModelItem.Create(this, value.GetType(), value, _parent);
            }

            return _value;
        }

        [NotNull]
        internal PropertyDescriptor PropertyDescriptor
        {
            get { return _propertyDescriptor; }
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
