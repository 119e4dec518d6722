using System.Collections.Generic;
using System.Linq;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Handler of the special adjustment for <see cref="BindingExtender"/>.
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////

internal class BindingExtenderSpecialAdjustment: IBeforeClonesAdjustment, IBeforeSaveExtensionAdjustment
{
    ////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Special adjustment before cloning the components of the design-time context.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////////////////////

    public void BeforeClonesAdjustment(object value, Dictionary<object, object> clones)
    {
        // Get the object and properties
        BindingExtender bindingExtender = value as BindingExtender;
        // Values that are not a binding extender are ignored.
        if (bindingExtender != null)
        {
            // Take all the binding providers and unregister all that are in the clones.
            // - The binding extender is persisted as non-inline,
            // - and its binding providers (and their bindings) are also persisted as non-inline.
            // Thus, it may happen that some designtime-completed properties in those bindings
            // are saved generically, since they are stored in property bag of a separately serialized
            // non-isolated property. This can lead to duplication of components, if they are re-created.
            // Unregistering binding providers is an inelegant solution to the problem.
            // A more elegant solution may be to serialize the binding extender as inline.
            foreach (var bindingProvider in bindingExtender.BindingProviders.ToArray())
            {
                // The provider list is copied to an array first, because unregistering modifies
                // the collection being enumerated.
                if (bindingProvider != null)
                {
                    // Only providers that are themselves being cloned are unregistered; all others
                    // stay attached.
                    if (clones.ContainsKey(bindingProvider))
                    {
                        // This prevents the providers' bindings from being saved generically
                        // inside the extender and then re-created as duplicates.
                        bindingExtender.UnregisterBindingProvider(bindingProvider);
                    }
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Special adjustment before saving the extension.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////////////////////

    public ComponentExtension AdjustExtensionBeforeSave(ComponentExtension componentExtension, bool setExtendee)
    {
        // Only extended property assignments are rewritten; every other extension is returned
        // unchanged.
        if (componentExtension is SetExtendedProperty setExtendedProperty)
        {
            // Get the source type
            var sourceType = setExtendedProperty.PropertyDescriptor?.PropertyType ?? setExtendedProperty.Value?.GetType();

            // Binding stuff
            if (typeof(BriviNex.BaseLib.LiveBinding.BindingBag).IsAssignableFrom(sourceType))
            {
                // Compares against the property name of a default SetBindingBag instance, so both
                // must use the same name.
                string withBindingsName = new SetBindingBag().PropertyName;
                if (string.Equals(setExtendedProperty.PropertyName, withBindingsName))
                {
                    // Replaces the generic assignment with a SetBindingBag built from it; the
                    // extendee flag is passed inverted.
                    return new SetBindingBag(setExtendedProperty, !setExtendee);
                }
            }
        }

        // return the original
        return componentExtension;
    }
}

}
