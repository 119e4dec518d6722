using System;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;


namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Property descriptor that wraps another property descriptor, allowing attributes to be overriden or completely changed.
    /// </summary>
    internal class AttributedPropertyDescriptor : PropertyDescriptor
    {
        #region Private Fields

        /// <summary>
        /// Every value and type query is forwarded to this descriptor; only the attributes passed
        /// to the base constructor differ from it.
        /// </summary>
        [NotNull]
        private readonly PropertyDescriptor _originalPropertyDescriptor;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor to wrap.</param>
        /// <param name="attributes">The attributes to use, or <see langword="null" /> to keep the attributes of the wrapped property descriptor.</param>
        /// <exception cref="ArgumentNullException"><paramref>
        ///   <name>propertyDescriptor</name>
        /// </paramref> parameter is a <see langword="null" />.</exception>
        public AttributedPropertyDescriptor([NotNull] PropertyDescriptor propertyDescriptor, [CanBeNull] Attribute[] attributes)
            : base(Check.PassThroughNonNull(propertyDescriptor, "propertyDescriptor"), attributes ?? propertyDescriptor.Attributes.Cast<Attribute>().ToArray())
        {
            // Base constructor arguments are evaluated left to right, so the null check throws
            // before propertyDescriptor.Attributes is read. When attributes is null, a copy of the
            // wrapped descriptor's attributes is passed, so the designer sees the same attributes
            // as the original.
            _originalPropertyDescriptor = propertyDescriptor;
        }

        #endregion

        #region Equality T:System.Object

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current AttributedPropertyDescriptor.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns><see langword="true">(Visual Basic)True</see> if the specified <see langword="object">(C# reference)</see> is equal to the current AttributedPropertyDescriptor; otherwise, <see langword="false">(Visual Basic)False</see>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type check keeps equality symmetric: an instance of a derived type never
            // equals a plain AttributedPropertyDescriptor, even with the same wrapped descriptor.
            if (obj.GetType() != GetType())
                return false;
            // The cast cannot fail because obj has exactly this instance's type at this point.
            return Equals((AttributedPropertyDescriptor) obj);
        }

        /// <summary>
        /// Returns a hash code value for the AttributedPropertyDescriptor. 
        /// </summary>        
        /// <returns><see cref="int">Int32</see> int containing the hash code.</returns>
        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal instances produce equal
            // hash codes.
            return base.GetHashCode() ^ _originalPropertyDescriptor.GetHashCode() ^ 0;
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Returns true if the two instances of AttributedPropertyDescriptor are equal.
        /// </summary>
        /// <param name="other"><see cref="AttributedPropertyDescriptor"/> instance to compare.</param>
        /// <returns><see langword="true">(Visual Basic)True</see> if the specified instances are equal; otherwise, <see langword="false">(Visual Basic)False</see>.</returns>
        protected bool Equals([NotNull] AttributedPropertyDescriptor other)
        {
            // Two wrappers are equal only when the base descriptor state matches and both wrap
            // equal original descriptors. The same original wrapped with different attributes can
            // therefore compare unequal.
            return base.Equals(other) && _originalPropertyDescriptor.Equals(other._originalPropertyDescriptor);
        }

        #endregion

        #region OriginalPropertyDescriptor

        /// <summary>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </summary>
        /// <returns>A <see cref="T:System.Type"/> that represents the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods are invoked, the object specified might be an instance of this type.</returns>
        [CanBeNull]
        public override Type ComponentType
        {
            // Component type, property type and read-only state come straight from the wrapped
            // descriptor. Replacing the attributes never changes what the property binds to.
            get { return _originalPropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        /// <returns>true if the property is read-only; otherwise, false.</returns>
        public override bool IsReadOnly
        {
            get { return _originalPropertyDescriptor.IsReadOnly; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        /// <returns>A <see cref="T:System.Type"/> that represents the type of the property.</returns>
        [CanBeNull]
        public override Type PropertyType
        {
            get { return _originalPropertyDescriptor.PropertyType; }
        }

        /// <summary>
        /// When overridden in a derived class, returns whether resetting an object changes its value.
        /// </summary>
        /// <returns>
        /// true if resetting the component changes its value; otherwise, false.
        /// </returns>
        /// <param name="component">The component to test for reset capability.</param><exception cref="T:System.ArgumentNullException"><paramref name="component"/> is null.</exception>
        public override bool CanResetValue(object component)
        {
            // Reset and serialization decisions stay with the wrapped descriptor, so designer
            // persistence behaves as it would for the original property.
            return _originalPropertyDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        /// <returns>
        /// The value of a property for a given component.
        /// </returns>
        /// <param name="component">The component with the property for which to retrieve the value. </param><exception cref="T:System.ArgumentNullException"><paramref name="component"/> is null.</exception>
        /// <filterpriority>2</filterpriority>
        public override object GetValue(object component)
        {
            // Values are read from and written to the component through the wrapped descriptor.
            // Any argument checks, such as on a null component, are left to that descriptor.
            return _originalPropertyDescriptor.GetValue(component);
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be reset to the default value.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="component"/> is null.</exception>
        public override void ResetValue(object component)
        {
            _originalPropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue([NotNull] object component, [CanBeNull] object value)
        {
            _originalPropertyDescriptor.SetValue(component, value);
        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <returns>
        /// true if the property should be persisted; otherwise, false.
        /// </returns>
        /// <param name="component">The component with the property to be examined for persistence. </param><exception cref="T:System.ArgumentNullException"><paramref name="component"/> is null.</exception>
        public override bool ShouldSerializeValue(object component)
        {
            return _originalPropertyDescriptor.ShouldSerializeValue(component);
        }

        #endregion

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
