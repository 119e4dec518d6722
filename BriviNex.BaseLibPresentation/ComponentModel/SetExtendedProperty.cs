using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel
{
    /// <summary>
    /// A value that an extender provider gives to its extendee, e.g. the bindings of a control;
    /// the provider's Set&lt;PropertyName&gt;(extendee, value) applies it.
    /// </summary>
    public class SetExtendedProperty : ComponentExtension, IElementExtension
    {
        public SetExtendedProperty()
        {
        }

        public SetExtendedProperty([CanBeNull] object provider, [CanBeNull] IComponent extendee,
            [CanBeNull] string propertyName, [CanBeNull] object value)
        {
            Provider = provider;
            Extendee = extendee;
            PropertyName = propertyName;
            Value = value;
        }

        [CanBeNull]
        public object Provider { get; set; }

        /// <summary>
        /// What the value is given to; for an element's extension, the element.
        /// </summary>
        [CanBeNull]
        public IComponent Extendee { get; set; }

        [CanBeNull]
        public string PropertyName { get; set; }

        [CanBeNull]
        public object Value { get; set; }

        /// <summary>
        /// The extender property of the provider (its ComponentType is the provider's type);
        /// null when the provider has no such property.
        /// </summary>
        [CanBeNull]
        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                if (Provider == null || PropertyName == null)
                    return null;
                PropertyDescriptor extended = Extendee == null ? null : TypeDescriptor.GetProperties(Extendee)
                    .Cast<PropertyDescriptor>()
                    .FirstOrDefault(property => property.Name == PropertyName
                        && property.Attributes[typeof(ExtenderProvidedPropertyAttribute)] is ExtenderProvidedPropertyAttribute attribute
                        && ReferenceEquals(attribute.Provider, Provider));
                return extended ?? TypeDescriptor.GetProperties(Provider)[PropertyName];
            }
        }

        /// <summary>
        /// Whether XAML has to keep the value: a value other than null and the property's default.
        /// </summary>
        public bool ShouldSerialize()
        {
            if (Value == null)
                return false;
            var defaultValue = PropertyDescriptor?.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
            return defaultValue == null || !Equals(defaultValue.Value, Value);
        }

        public void SetOwner(IComponent owner, ComponentCollection components)
        {
            Extendee = owner;
        }
    }
}
