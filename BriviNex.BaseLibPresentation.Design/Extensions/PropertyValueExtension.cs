/*
 * Helpers that reach from a property-grid value into the designer model: the primary selection in
 * the editing context, the first model property behind the entry, and ancestor objects found by
 * walking model-item Parent links. GetParentObject walks upward from the property's owning item
 * until an item's type, or its current value when the type is null, matches T. It reports that
 * item, the child it was reached from, and that item's parent. GetExtendee builds on it: it finds
 * the enclosing SetExtendedProperty, then sorts the object owning it into an element extendee
 * (UIElement) or a component extendee (IComponent, or a ComponentBag ancestor).
 */
using System;
using System.ComponentModel;
using System.Linq;

using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    internal static class PropertyValueExtension
    {
        [CanBeNull]
        public static ModelItem GetPrimarySelection([NotNull] this PropertyValue propertyValue)
        {
            // Each link may be null; a missing context, item store or selection yields null rather
            // than throwing.
            return propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>()
                ?.PrimarySelection;
        }

        [CanBeNull]
        public static ModelProperty GetModelProperty([NotNull] this PropertyValue propertyValue)
        {
            PropertyEntry propertyEntry = propertyValue.ParentProperty;
            if (propertyEntry == null)
                return null;
            // With several model properties behind one entry, only the first is used.
            return propertyEntry.ModelProperties?.FirstOrDefault();
        }

        /// <param name="isElementExtension">This is <c>true</c> if <see cref="SetExtendedProperty"/> is referenced by
        /// property or sub-property; this is <c>false</c> if <see cref="SetExtendedProperty"/> is referenced by
        /// attached property or sub-property of attached property
        /// </param>
        [CanBeNull]
        public static Object GetExtendee([NotNull] this PropertyValue propertyValue, out bool? isElementExtension,
            [CanBeNull] out ModelItem setExtendedPropertyModelItem,
            [CanBeNull] out ModelItem extendeeModelItem)
        {
            // startWithSelf is true so that the edited value can itself be the
            // SetExtendedProperty.
            SetExtendedProperty setExtendedProperty = propertyValue.GetParentObject<SetExtendedProperty>(true,
                out setExtendedPropertyModelItem, out _, out ModelItem parentObjectModelItem);
            // No SetExtendedProperty item, or an owner with no known type, leaves all outputs
            // null.
            if (setExtendedPropertyModelItem == null || parentObjectModelItem?.ItemType == null)
            {
                isElementExtension = null;
                extendeeModelItem = null;
                return null;
            }
            // To detect that we are referencing `SetExtendedProperty` by sub-property of referenced attached property:
            if (typeof(System.Windows.UIElement).IsAssignableFrom(parentObjectModelItem.ItemType))
            {
                // UIElement is tested before IComponent, so an owner matching both counts as an
                // element extension.
                isElementExtension = true;
                extendeeModelItem = parentObjectModelItem;
                return parentObjectModelItem.GetCurrentValue();
            }
            // To detect that we are referencing `SetExtendedProperty` by sub-property of referenced attached property:
            if (typeof(IComponent).IsAssignableFrom(parentObjectModelItem.ItemType))
            {
                isElementExtension = false;
                extendeeModelItem = parentObjectModelItem;
                return parentObjectModelItem.GetCurrentValue();
            }
            // To detect that we are referencing `SetExtendedProperty` by an attached property:
            if (propertyValue.GetParentObject<ComponentBag>(false,
                out _, out _, out _) != null)
            {
                // Under a ComponentBag, the extendee comes from the SetExtendedProperty object and
                // has no model item; a null Extendee falls through to the all-null result.
                IComponent extendee = setExtendedProperty?.Extendee;
                if (extendee != null)
                {
                    isElementExtension = false;
                    extendeeModelItem = null;
                    return extendee;
                }
            }
            // To detect that we are referencing `SetExtendedProperty` by an attached property:
            else
            {
                // A match counts if either output is set, because GetParentObject can match on
                // ItemType while the current value is not a UIElement instance, giving a model
                // item with a null object.
                System.Windows.UIElement uiElement = propertyValue.GetParentObject<System.Windows.UIElement>(false,
                    out ModelItem modelItem, out _, out _);
                if (uiElement != null || modelItem != null)
                {
                    isElementExtension = true;
                    extendeeModelItem = modelItem;
                    return uiElement;
                }
            }
            isElementExtension = null;
            extendeeModelItem = null;
            return null;
        }

        [CanBeNull]
        public static T GetParentObject<T>([NotNull] this PropertyValue propertyValue, bool startWithSelf,
            [CanBeNull] out ModelItem objectModelItem,
            [CanBeNull] out ModelItem childObjectModelItem,
            [CanBeNull] out ModelItem parentObjectModelItem)
            where T : class
        {
            // With startWithSelf, the value is tested first; no child item exists in that case, so
            // childObjectModelItem is null.
            if (startWithSelf)
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                T result = propertyValue.Value as T;
                if (result != null)
                {
                    parentObjectModelItem = propertyValue.GetModelProperty()?.Parent;
                    childObjectModelItem = null;
                    objectModelItem = propertyValue.GetModelProperty()?.Value;
                    return result;
                }
            }

            // The walk starts at the property's owning item; lastChild records the item just left,
            // so the caller learns which branch led to the match.
            ModelItem lastChild = propertyValue.GetModelProperty()?.Value;
            ModelItem current = propertyValue.GetModelProperty()?.Parent;
            while (current != null)
            {
                T parent = current.GetCurrentValue() as T;
                // A known ItemType decides by assignability alone, so the returned object may be
                // null even on a match; a null ItemType falls back to casting the current value.
                if ((current.ItemType == null && parent != null) || typeof(T).IsAssignableFrom(current.ItemType))
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    objectModelItem = current;
                    parentObjectModelItem = current.Parent;
                    childObjectModelItem = lastChild;
                    return parent;
                }
                lastChild = current;
                current = current.Parent;
            }
            objectModelItem = null;
            childObjectModelItem = null;
            parentObjectModelItem = null;
            return null;
        }

        [CanBeNull]
        public static T GetParentObject<T>([NotNull] this PropertyValue propertyValue, bool startWithSelf)
            where T : class
        {
            // Same search with the three model-item outputs discarded.
            return GetParentObject<T>(propertyValue, startWithSelf, out _, out _, out _);
        }
    }
}
