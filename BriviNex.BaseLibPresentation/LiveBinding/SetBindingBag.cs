using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;

namespace BriviNex.BaseLib.Presentation.LiveBinding
{
    /// <summary>
    /// The bindings that a binding extender gives an object, as XAML writes them: a setting of the
    /// extender's BindingBag property whose value is a <see cref="BindingCollection"/>.
    /// </summary>
    public class SetBindingBag : SetExtendedProperty, IElementExtension
    {
        private const string BindingBagPropertyName = "BindingBag";

        public SetBindingBag()
        {
            PropertyName = BindingBagPropertyName;
            Value = new BindingCollection();
        }

        /// <summary>
        /// The setting of a binding bag made into one of its bindings.
        /// </summary>
        /// <param name="setExtendedProperty">The setting, whose value is a BindingBag.</param>
        /// <param name="ofElement">Whether the setting is an element's own, which names no extendee.</param>
        public SetBindingBag([NotNull] SetExtendedProperty setExtendedProperty, bool ofElement)
        {
            Provider = setExtendedProperty.Provider;
            Extendee = ofElement ? null : setExtendedProperty.Extendee;
            PropertyName = BindingBagPropertyName;
            Value = (setExtendedProperty.Value as BindingBag)?.Bindings is IAbstractBinding[] bindings
                ? new BindingCollection(bindings)
                : new BindingCollection();
        }

        /// <summary>
        /// The bindings; null when the value was set to something else.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingCollection Bindings => Value as BindingCollection;

        /// <summary>
        /// Gives the element (or component) the bindings through the extender, once the
        /// extender is an object rather than a reference to one.
        /// </summary>
        void IElementExtension.SetOwner(IComponent owner, ComponentCollection components)
        {
            SetOwner(owner, components);
            object provider = (Provider as IObjectProxy)?.ProxiedObject ?? Provider;
            object extendee = (owner as IObjectProxy)?.ProxiedObject ?? owner;
            if (provider is BindingExtender extender && extendee != null && Bindings != null)
                extender.SetBindingBag(extendee, Bindings.ToBindingBag());
        }
    }
}
