using System;
using System.ComponentModel;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;


namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Wraps a property descriptor and changes only the reported name; values, types and reset
    /// logic all go to the original descriptor.
    /// </summary>
    internal class HiddenNamePropertyDescriptor : PropertyDescriptor
    {
        // ======== STATIC INITIALIZER/CONSTRUCTORS ========

        // ======== STATIC PARTS ========

        // ======== INSTANCE FIELD PARTS ========

        [NotNull]
        private readonly PropertyDescriptor _originalPropertyDescriptor;

        #region ObjectInvariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HiddenNamePropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        public HiddenNamePropertyDescriptor([NotNull] PropertyDescriptor propertyDescriptor)
            : base(Check.PassThroughNonNull(propertyDescriptor, nameof(propertyDescriptor)))
        {
            // Kept so value access and type information go to the original, while the base
            // constructor takes only its name and attributes.
            _originalPropertyDescriptor = propertyDescriptor;
        }

        /// <summary>
        /// Hides the name.
        /// </summary>
        public override string Name
        {
            // Brackets are placed around the original name, so "Width" is reported as "[Width]".
            get { return "[" + base.Name + "]"; }
        }

        /// <summary>
        /// Gets the component type.
        /// </summary>
        [CanBeNull]
        public override Type ComponentType
        {
            get
            {
                return _originalPropertyDescriptor.ComponentType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return _originalPropertyDescriptor.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the property type.
        /// </summary>
        [CanBeNull]
        public override Type PropertyType
        {
            get
            {
                return _originalPropertyDescriptor.PropertyType;
            }
        }

        /// <summary>
        /// Determines whether this instance can reset value.
        /// </summary>
        /// <param name="component">The component.</param>
        public override bool CanResetValue(object component)
        {
            return _originalPropertyDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="component">The component.</param>
        public override object GetValue(object component)
        {
            return _originalPropertyDescriptor.GetValue(component);
        }

        /// <summary>
        /// Resets the value.
        /// </summary>
        /// <param name="component">The component.</param>
        public override void ResetValue(object component)
        {
            _originalPropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="value">The value.</param>
        public override void SetValue([NotNull] object component, [CanBeNull] object value)
        {
            // The component is passed on unchanged, so it must be an object the original
            // descriptor accepts.
            _originalPropertyDescriptor.SetValue(component, value);
        }

        /// <summary>
        /// Determines whether [should serialize value] [the specified component].
        /// </summary>
        /// <param name="component">The component.</param>
        public override bool ShouldSerializeValue(object component)
        {
            return _originalPropertyDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type match is required, so a subclass instance is never equal to this one
            // even when it wraps the same descriptor.
            if (obj.GetType() != GetType())
                return false;
            return Equals((HiddenNamePropertyDescriptor)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // ReSharper disable NonReadonlyMemberInGetHashCode
            var hashCode = base.GetHashCode();
            // Combines both parts that Equals compares, so two equal wrappers give the same hash
            // code.
            hashCode = hashCode ^ _originalPropertyDescriptor.GetHashCode();
            return hashCode;
            // ReSharper restore NonReadonlyMemberInGetHashCode
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        protected bool Equals([NotNull] HiddenNamePropertyDescriptor other)
        {
            // Equal only when the base state and the wrapped descriptor both match.
            return base.Equals(other) && _originalPropertyDescriptor.Equals(other._originalPropertyDescriptor);
        }
    }
}
