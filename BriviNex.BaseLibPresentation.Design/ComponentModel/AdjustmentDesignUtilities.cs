/*
 * Runs the design-time adjustment pipeline around saving objects into the designer's model tree,
 * cloning element and component extensions, and restoring component names on model items.
 * AdjustAndSaveValue is the main path. It applies the before-save mask, collects after-save
 * actions from matching special adjustments, lets the caller's saveFunc build the ModelItem, runs
 * those actions, and then copies site names down the saved tree through SaveNames. Every
 * special-adjustment hook is found by walking PresentationAdjustment.SpecialAdjustments, whose
 * keys are types matched against the value or extendee type. The clone helpers come in pairs:
 * clone first, then adjust the clones with the run-in-design-time mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal static class AdjustmentDesignUtilities
    {
        /// <summary>
        /// Returns whatever saveFunc returns, which may be null. The order matters: BeforeSave
        /// hooks in GetAfterSaveActions see the value only after the before-save mask adjustment,
        /// and their after-save actions need the ModelItem that only saveFunc produces.
        /// </summary>
        [CanBeNull]
        public static ModelItem AdjustAndSaveValue(
            [NotNull] Func<object, ModelItem> saveFunc, [CanBeNull] object value, [CanBeNull] string name,
            [CanBeNull] IPresentationContext presentationContext)
        {
            // This method saves value as a ModelItem, *together with any decendant values* (!).

            PresentationAdjustmentUtilities.AdjustObject(value, PropertyBehaviors.BeforeSaveMask, presentationContext, null);

            // The BeforeSave hooks run here, before saving. What they return is held until a model
            // item exists.
            var afterSaveActions = GetAfterSaveActions(value);

            // If saveFunc returns null, the after-save actions and the naming are skipped, and
            // AdjustAfterSave then does nothing either.
            var modelItem = saveFunc.Invoke(value);
            if (modelItem != null)
            {
                // Do after-save actions.
                if (afterSaveActions != null)
                    DoAfterSaveActions(afterSaveActions, modelItem, value, presentationContext);

                // Name the value, for the sake of user readability.
                if (name != null)
                    modelItem.Name = name;
            }

            // After save adjustment.
            AdjustAfterSave(modelItem, value);

            return modelItem;
        }

        /// <summary>
        /// Calls BeforeSave on every special adjustment whose key type the value is an instance of
        /// and that implements IBeforeSaveAdjustment. It keeps each non-null action it gets back.
        /// </summary>
        [CanBeNull]
        public static IEnumerable<IAfterSaveAdjustment> GetAfterSaveActions([CanBeNull] object value)
        {
            // ReSharper disable LoopCanBeConvertedToQuery

            if (value == null)
                return null;

            var actions = new List<IAfterSaveAdjustment>();

            foreach (var pair in PresentationAdjustment.SpecialAdjustments)
            {
                // Several keys can match one value, for example both its own type and a base type.
                // All of them are applied, in the dictionary's enumeration order.
                if (pair.Key.IsInstanceOfType(value))
                {
                    // Before save adjustment.
                    var action = (pair.Value as IBeforeSaveAdjustment)?.BeforeSave(value);

                    if (action != null)
                        actions.Add(action);
                }
            }

            // An empty result is reported as null, so callers test for null rather than for
            // emptiness.
            if (!actions.Any())
                return null;

            return actions;

            // ReSharper restore LoopCanBeConvertedToQuery
        }

        /// <summary>
        /// Gives each matching IBeforeClonesAdjustment a chance to work on the value and the shared
        /// clones map. A null value is ignored.
        /// </summary>
        public static void AdjustBeforeClonesAdjustment([CanBeNull] object value, [NotNull] Dictionary<object, object> clones)
        {
            // ReSharper disable LoopCanBeConvertedToQuery

            if (value == null)
                return;

            foreach (var pair in PresentationAdjustment.SpecialAdjustments)
            {
                if (pair.Key.IsInstanceOfType(value))
                {
                    (pair.Value as IBeforeClonesAdjustment)?.BeforeClonesAdjustment(value, clones);
                }
            }

            // ReSharper restore LoopCanBeConvertedToQuery
        }

        /// <summary>
        /// Only SetExtendedProperty extensions whose descriptor has a ComponentType are adjusted.
        /// Anything else comes back as the same instance.
        /// </summary>
        [CanBeNull]
        public static ComponentExtension AdjustExtensionBeforeSave([CanBeNull] ComponentExtension componentExtension, bool setExtendee)
        {
            // ReSharper disable LoopCanBeConvertedToQuery

            var setExtendedProperty = componentExtension as SetExtendedProperty;
            if (setExtendedProperty == null)
                return componentExtension;

            var extendeeType = setExtendedProperty.PropertyDescriptor?.ComponentType;
            if (extendeeType == null)
                return componentExtension;

            var result = componentExtension;

            foreach (var pair in PresentationAdjustment.SpecialAdjustments)
            {
                // Matches by type rather than by instance: a key matches when the extendee type is
                // that key type or derives from it.
                if (pair.Key.IsAssignableFrom(extendeeType))
                {
                    var adjustment = pair.Value as IBeforeSaveExtensionAdjustment;
                    // Adjustments are chained, so each one receives the previous one's result, and
                    // the last result is returned.
                    if (adjustment != null)
                        result = adjustment.AdjustExtensionBeforeSave(result, setExtendee);
                }
            }

            return result;

            // ReSharper restore LoopCanBeConvertedToQuery
        }

        /// <summary>
        /// Runs the actions in enumeration order against the same model item, value and context.
        /// </summary>
        public static void DoAfterSaveActions([NotNull] IEnumerable<IAfterSaveAdjustment> actions, [NotNull] ModelItem modelItem, [CanBeNull] object value,
            [CanBeNull] IPresentationContext presentationContext)
        {
            foreach (var action in actions)
            {
                action.AfterSave(modelItem, value, presentationContext);
            }
        }

        public static void AdjustAfterSave([CanBeNull] ModelItem modelItem, [CanBeNull] object value)
        {
            // This method saves vital names of ModelItems.

            if ((modelItem != null) && (value != null))
                SaveNames(modelItem, value);
        }

        /// <summary>
        /// Reads the adjustments for the value's runtime type. Properties flagged SaveName get
        /// their site names copied, and properties flagged Tracked are walked recursively; a
        /// property with both flags gets both.
        /// </summary>
        public static void SaveNames([NotNull] ModelItem modelItem, [NotNull] object value)
        {
            var type = value.GetType();

            foreach (var propertyAdjustment in PresentationAdjustment.GetAdjustments(type, true))
            {
                var behaviors = propertyAdjustment.Behaviors;
                if (behaviors == PropertyBehaviors.None)
                    continue;

                // Example: behaviors of SaveName alone give setNames true and recursive false, so
                // only that property's direct values are named.
                if ((behaviors & PropertyBehaviors.SaveName) != 0 || (behaviors & PropertyBehaviors.Tracked) != 0)
                {
                    SaveNames(modelItem, value, propertyAdjustment.Name, (behaviors & PropertyBehaviors.SaveName) != 0,
                        (behaviors & PropertyBehaviors.Tracked) != 0);
                }
            }
        }

        /// <summary>
        /// Copies IComponent site names from the live property value onto the matching ModelItem,
        /// optionally recursing. It returns quietly if the property is missing on either the object
        /// or the model item.
        /// </summary>
        public static void SaveNames([NotNull] ModelItem modelItem, [NotNull] object value, [NotNull] string propertyName,
            bool setNames, bool recursive)
        {
            var propertyInfo = value.GetType().GetPropertyOnNearestLevel(propertyName);
            if (propertyInfo == null)
                return;

            var itemProperty = modelItem.Properties?.Find(propertyName);
            if (itemProperty == null)
                return;

            // For collections, live items and model items are paired by position. Dictionary
            // properties fall through both branches and are left untouched.
            if (itemProperty.IsCollection || itemProperty.IsSet)
            {
                var enumerable = propertyInfo.GetValue(value) as IEnumerable;
                if (enumerable == null)
                    return;

                // Example: 3 live items against a model collection of 2 names the first two and
                // then returns at the third.
                var count = itemProperty.Collection?.Count ?? 0;
                var index = 0;
                foreach (var item in enumerable)
                {
                    if (index >= count)
                        return;

                    var itemModelItem = itemProperty.Collection?[index];
                    if (itemModelItem != null)
                    {
                        // A live item that is not a sited component sets the model item's name to
                        // null.
                        if (setNames)
                        {
                            // Setting property's name.
                            itemModelItem.Name = (item as IComponent)?.Site?.Name;
                        }

                        // Recursion re-reads the adjustments for each item's own runtime type
                        // through the two-argument overload.
                        if (recursive && item != null)
                            SaveNames(itemModelItem, item);
                    }

                    index++;
                }
            }
            else if (!itemProperty.IsDictionary)
            {
                // A single value is read from the live object, while the name goes onto the
                // property's model item.
                var element = propertyInfo.GetValue(value);
                if (element != null)
                {
                    // A single value is named through the property's model item. Dictionary
                    // properties are never handled.
                    var itemModelItem = itemProperty.Value;

                    if (itemModelItem != null)
                    {
                        if (setNames)
                        {
                            // Setting property's name.
                            itemModelItem.Name = (element as IComponent)?.Site?.Name;
                        }

                        if (recursive)
                            SaveNames(itemModelItem, element);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the given behavior mask to the current value of each model item, skipping null
        /// items and null values. No clones map is passed.
        /// </summary>
        public static void AdjustModelItems([NotNull] ModelItemCollection modelItems,
            PropertyBehaviors behaviorsMask, [CanBeNull] IPresentationContext presentationContext)
        {
            foreach (var modelItem in modelItems)
            {
                if (modelItem != null)
                {
                    var value = modelItem.GetCurrentValue();
                    if (value != null)
                    {
                        PresentationAdjustmentUtilities.AdjustObject(value, behaviorsMask, presentationContext, null);
                    }
                }
            }
        }

        [NotNull]
        public static KeyValuePair<object, KeyValuePair<ElementExtensions, ElementExtensions>>[] CloneAllElementExtensionsBeforeEdit([NotNull] ModelItem rootModelItem)
        {
            // This method
            // * enumerates all Extensions properties in rootModelItem's root tree,
            // * checks their values for not being null,
            // * when not null,
            //   * clones them,
            //   * returns pairs extension element and its clone.
            ModelItem[] modelItems = rootModelItem.GetAllContentedModelItems().ToArray();

            // The Extensions property is addressed by identifier, so it can be found on any model
            // item in the tree.
            var extensionsPropertyId = new PropertyIdentifier(typeof(Live), Live.ExtensionsProperty.Name);

            var result = new List<KeyValuePair<object, KeyValuePair<ElementExtensions, ElementExtensions>>>();

            foreach (var modelItem in modelItems)
            {
                var element = modelItem.GetCurrentValue();
                if (element == null)
                    continue;

                // Obtain the item extensions.
                var extensions = modelItem.Properties?.Find(extensionsPropertyId)?.Value?.GetCurrentValue() as ElementExtensions;
                if (extensions == null)
                    continue;

                // Clone them.
                var clone = extensions.TypedClone();

                // Each entry is keyed by the live element. Its value pairs the original extensions
                // with their clone.
                result.Add(new KeyValuePair<object, KeyValuePair<ElementExtensions, ElementExtensions>>(element,
                    new KeyValuePair<ElementExtensions, ElementExtensions>(extensions, clone)));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Works on the output of CloneAllElementExtensionsBeforeEdit. It adjusts only the clones,
        /// and only for elements that map to a component in the given collection.
        /// </summary>
        public static void AdjustAllClonedElementExtensionsBeforeEdit([NotNull] KeyValuePair<object, KeyValuePair<ElementExtensions, ElementExtensions>>[] extensionsWithCloneArray,
            [CanBeNull] System.ComponentModel.ComponentCollection components,
            [CanBeNull] IPresentationContext presentationContext, [CanBeNull] Dictionary<object, object> clones)
        {
            foreach (var extensionsWithClone in extensionsWithCloneArray)
            {
                var extensionsPair = extensionsWithClone.Value;
                var element = extensionsWithClone.Key;
                // If no element, skip.
                if (element == null)
                    continue;
                // With a null components collection, no component is found and every entry is
                // skipped.
                var component = components?.FindComponentWithElement(element);
                // If no component, skip.
                if (component == null)
                    continue;

                var clone = extensionsPair.Value;
                if (clone != null)
                {
                    ((IElementExtension)clone).SetOwner(null, null);
                    PresentationAdjustmentUtilities.AdjustObject(clone, PropertyBehaviors.BeforeRunInDesignTimeMask, presentationContext, clones);
                    ((IElementExtension)clone).SetOwner(component, components);
                }
            }
        }

        /// <summary>
        /// Returns one clone per extension, in collection order.
        /// </summary>
        [NotNull]
        public static ComponentExtension[] CloneExtensions([NotNull] ComponentExtensionCollection extensions)
        {
            return extensions.Select(ObjectUtilities.WeakClone<ComponentExtension>).ToArray();
        }

        /// <summary>
        /// Each clone is adjusted with the run-in-design-time mask and the shared clones map.
        /// </summary>
        public static void AdjustClonedExtensions([NotNull] ComponentExtensionCollection extensions, [NotNull] ComponentExtension[] clonedExtensions,
            [CanBeNull] IPresentationContext presentationContext, [CanBeNull] Dictionary<object, object> clones)
        {
            foreach (var clonedExtension in clonedExtensions)
            {
                PresentationAdjustmentUtilities.AdjustObject(clonedExtension, PropertyBehaviors.BeforeRunInDesignTimeMask, presentationContext, clones);
            }
        }
    }
}
