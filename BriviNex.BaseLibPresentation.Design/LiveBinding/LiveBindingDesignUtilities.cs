/*
 * Reads and writes live-binding data in the designer's model tree, working through the root
 * component bag and the extension entries stored on model items. Discovery scans the bag's
 * Components collection in two passes: first for binding extenders that accept a given object,
 * then for point binders tied to one of those extenders. Saving wraps a binding array in a
 * SetBindingBag whose Provider is a NamedReference to the extender, then routes it by extendee
 * kind. Framework elements keep the bag on their own model item; other components keep it in the
 * root bag's extensions under the extendee's name. A null link in the property chains these
 * methods follow with null checks yields empty lists or false rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal static class LiveBindingDesignUtilities
    {
        /// <remarks>
        /// This also searches the parent object, to reach the root object model item.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters",
            MessageId = "2#",
            Justification = "It is just the way this works.")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters",
            MessageId = "3#",
            Justification = "It is just the way this works.")]
        public static void GetPointBinderAndBindingExtenderNames(
            [CanBeNull] ModelItem? anyModelItem, [CanBeNull] object extendee,
            [NotNull][ItemNotNull] out IEnumerable<string> bindingExtenderNames,
            [NotNull][ItemNotNull] out IEnumerable<string> pointBinderNames)
        {
            // Both lists are created up front and assigned to the out parameters at the end, so
            // callers get non-null, possibly empty sequences even when extendee is null or no
            // component bag is found.
            var bindingExtenderNamesList = new List<string>();
            var pointBinderNamesList = new List<string>();

            if (extendee is not null)
            {
                ComponentModelDesignUtilities.GetRootComponentBag(anyModelItem, out var rootComponentBagModelProperty);
                // Only the first item of the root component bag collection is inspected; an empty
                // or missing collection leaves componentsProperty null and both lists empty.
                var rootComponentBagModelItem = rootComponentBagModelProperty?.Collection?.Count > 0
                    ? rootComponentBagModelProperty?.Collection?[0]
                    : null;
                var componentsProperty = rootComponentBagModelItem?.Properties?.Find("Components");
                if (componentsProperty?.Collection is not null)
                {
                    // First pass: keep the model item name of each binding extender whose
                    // CanExtend accepts the extendee; unnamed items and non-extender components
                    // are skipped.
                    foreach (var modelItem in componentsProperty.Collection)
                    {
                        if (modelItem is null)
                            continue;
                        var component = modelItem.GetCurrentValue();
                        if (component is not BindingExtender bindingExtender)
                            continue;
                        if (!bindingExtender.CanExtend(extendee))
                            continue;
                        var name = modelItem.Name;
                        if (string.IsNullOrEmpty(name))
                            continue;
                        bindingExtenderNamesList.Add(name);
                    }
                }

                // This second pass must run after the first, because a point binder is kept only
                // if its extender's name is already in the extender list. Example: if "be1"
                // accepted the extendee and "be2" did not, a point binder bound to "be1" is kept
                // and one bound to "be2" is dropped.
                if (componentsProperty?.Collection is not null)
                {
                    foreach (var modelItem in componentsProperty.Collection)
                    {
                        if (modelItem is null)
                            continue;
                        var component = modelItem.GetCurrentValue();
                        if (component is not PointBinder pointBinder)
                            continue;
                        var name = modelItem.Name;
                        if (string.IsNullOrEmpty(name))
                            continue;
                        if (pointBinder.BindingExtender is null)
                            continue;
                        // The extender is matched by object name, not by reference, so an extender
                        // with no resolvable name excludes its point binders.
                        var extenderName = PresentationComponentModelUtilities.GetObjectName(pointBinder.BindingExtender);
                        if (string.IsNullOrEmpty(extenderName))
                            continue;
                        if (!bindingExtenderNamesList.Contains(extenderName))
                            continue;
                        pointBinderNamesList.Add(name);
                    }
                }
            }

            bindingExtenderNames = bindingExtenderNamesList;
            pointBinderNames = pointBinderNamesList;
        }

        /// <summary>
        /// Groups bindings by target object into one BindingCollection each, keyed by reference
        /// equality so distinct objects that compare equal by Equals still get separate entries.
        /// </summary>
        [NotNull]
        public static Dictionary<object, BindingCollection?> GetElementBindingCollections(
            [NotNull] IAbstractBinding[] compositeBindingBag,
            [NotNull] IEnumerable<object> oldElements)
        {
            // Gather new element binding collections for elements
            var result = new Dictionary<object, BindingCollection?>(ReferenceEqualityComparer<object>.Instance);

            // For all items in the binding bag, ...
            foreach (var binding in compositeBindingBag)
            {
                // Bindings whose target object is null are not placed in any collection.
                var element = binding.ValueTarget.TargetObject;
                if (element is not null)
                {
                    // Find a collection, or create a new one
                    if (!result.TryGetValue(element, out var bindingCollection))
                    {
                        bindingCollection = new BindingCollection();
                        result.Add(element, bindingCollection);
                    }

                    // Add the binding into it
                    bindingCollection.Add(binding);
                }
            }

            // For all the old elements we know, ...
            foreach (var oldElement in oldElements)
            {
                // Unwrap
                var unwrappedOldElement = (oldElement as IObjectProxy)?.ProxiedObject ?? oldElement;

                // If we do not have this one, add an empty binding collection for it
                if (!result.ContainsKey(unwrappedOldElement))
                {
                    // The value stored is null (the default of BindingCollection?), so an old
                    // element with no remaining bindings appears in the result with a null value
                    // rather than being absent.
                    result.Add(unwrappedOldElement, default);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when any SetExtendedProperty in the extendee's extensions has a Provider
        /// whose object name equals providerName ordinally, matches the extendee name when one is
        /// reported, and holds a non-empty BindingCollection.
        /// </summary>
        public static bool AnyBindings(
            [NotNull] ModelItem extendeeModelItem, [NotNull] string providerName)
        {
            var extensionsProperty = ComponentModelDesignUtilities.GetExtensionsModelProperty(
                extendeeModelItem, out var extendeeName, out var propertyName);
            // When a property name is reported, the extension entries are found one level deeper,
            // under that property of the extensions value.
            if (propertyName is not null)
            {
                extensionsProperty = extensionsProperty.Value?.Properties?.Find(propertyName);
            }
            // A missing value, or one that is not an enumerable of objects, means there is nothing
            // to inspect.
            if (!(extensionsProperty?.Value?.GetCurrentValue() is IEnumerable<object> setExtendedPropertyEnumerable))
            {
                return false;
            }

            bool AnyBindingsForSetExtendedProperty(SetExtendedProperty setExtendedProperty)
            {
                if (setExtendedProperty.Provider is null ||
                    !string.Equals(providerName, PresentationComponentModelUtilities.GetObjectName(setExtendedProperty.Provider), StringComparison.Ordinal))
                {
                    return false;
                }
                // The extendee check applies only when a name was reported; with a null name,
                // entries for any extendee under this provider count.
                if (extendeeName is not null)
                {
                    if (!string.Equals(extendeeName, PresentationComponentModelUtilities.GetObjectName(setExtendedProperty.Extendee), StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
                // Entries whose value is not a BindingCollection, including null values, never
                // count as bindings.
                if (!(setExtendedProperty.Value is BindingCollection bindingCollection))
                {
                    return false;
                }
                return bindingCollection.Any();
            }

            // OfType skips items that are not SetExtendedProperty, and Any stops at the first
            // entry that has bindings.
            return setExtendedPropertyEnumerable.OfType<SetExtendedProperty>().Any(AnyBindingsForSetExtendedProperty);
        }

        /// <summary>
        /// Persists bindings for an extendee, choosing the storage place from the type of the model
        /// item's current value.
        /// </summary>
        public static void SaveSetBindingBag(
            [NotNull] ModelItem extendeeModelItem,
            [NotNull] string extenderName, [NotNull][ItemNotNull] IAbstractBinding[] bindings,
            [CanBeNull] IPresentationContext? presentationContext)
        {
            var extendee = extendeeModelItem.GetCurrentValue();
            switch (extendee)
            {
                // FrameworkElement is tested before IComponent, so an object that is both takes
                // the element path.
                case FrameworkElement:
                    // This one can be set as a property of its owning root element
                    SaveSetElementBindingBag(extendeeModelItem, extenderName, bindings, presentationContext);
                    break;

                case IComponent extendeeComponent:
                    // Try setting as general component; need to know its name
                    var extendeeName = extendeeModelItem.Name;
                    // The model item's name is tried first and the object's own name second; both
                    // may be empty.
                    if (string.IsNullOrEmpty(extendeeName))
                    {
                        // If that does not work, try as a code-behind variable (on the same root)
                        extendeeName = PresentationComponentModelUtilities.GetObjectName(extendeeComponent);
                    }
                    if (string.IsNullOrEmpty(extendeeName))
                    {
                        // A component extendee needs a name because its entry refers to it by
                        // NamedReference.
                        throw new InvalidOperationException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource1.ExtendeeMustHaveNameTextFormat, extendeeComponent));
                    }
                    // The component path stores the entry under the root, so a model item without
                    // a root cannot be saved.
                    if (extendeeModelItem.Root is null)
                    {
                        throw new InvalidOperationException(Resource1.RootElementNotFoundText);
                    }
                    SaveSetComponentBindingBag(extendeeModelItem.Root, extendeeName, extenderName, bindings, presentationContext);
                    break;

                default:
                    // Any other value, including null, cannot be an extendee.
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource1.ModelItemCannotBeAsExtendeeTextFormat, extendeeModelItem));
            }
        }

        /// <summary>
        /// Locates the root component bag's extensions property from the root model item and
        /// delegates to the overload below.
        /// </summary>
        public static void SaveSetComponentBindingBag(
            [NotNull] ModelItem rootModelItem,
            [NotNull] string extendeeName, [NotNull] string extenderName, [NotNull][ItemNotNull] IAbstractBinding[] bindings,
            [CanBeNull] IPresentationContext? presentationContext)
        {
            ComponentModelDesignUtilities.GetRootComponentBag(rootModelItem, out var extensionsProperty);
            SaveSetComponentBindingBag(ComponentModelDesignUtilities.GetExtensionsModelPropertyNotNull(extensionsProperty), extendeeName, extenderName, bindings,
                presentationContext);
        }

        public static void SaveSetComponentBindingBag(
            // ReSharper disable once SuggestBaseTypeForParameter
            [NotNull] ModelProperty extensionsModelProperty,
            [NotNull] string extendeeName, [NotNull] string extenderName,
            [NotNull][ItemNotNull] IAbstractBinding[] bindings,
            [CanBeNull] IPresentationContext? presentationContext)
        {
            // Provider and Extendee are both set as NamedReferences built from names, so the saved
            // entry refers to the extender and extendee only by name.
            var setBindingBag = new SetBindingBag();
            setBindingBag.Bindings.AddRange(bindings);
            var setExtendedProperty = (SetExtendedProperty)setBindingBag;
            setExtendedProperty.Provider = new NamedReference(extenderName);
            setExtendedProperty.Extendee = new NamedReference(extendeeName);
            ComponentModelDesignUtilities.SaveSetExtendedProperty(
                extensionsModelProperty, setExtendedProperty, presentationContext, default);
        }

        /// <summary>
        /// Unlike the component variant, no Extendee is set: the entry is saved on the element's
        /// own model item, and only the provider is named.
        /// </summary>
        public static void SaveSetElementBindingBag(
            [NotNull] ModelItem elementModelItem,
            [NotNull] string extenderName, [NotNull][ItemNotNull] IAbstractBinding[] bindings,
            [CanBeNull] IPresentationContext? presentationContext)
        {
            var setBindingBag = new SetBindingBag();
            setBindingBag.Bindings.AddRange(bindings);
            var setExtendedProperty = (SetExtendedProperty)setBindingBag;
            setExtendedProperty.Provider = new NamedReference(extenderName);
            ComponentModelDesignUtilities.SaveSetElementExtendedProperty(
                elementModelItem, setBindingBag, presentationContext);
        }
    }
}
