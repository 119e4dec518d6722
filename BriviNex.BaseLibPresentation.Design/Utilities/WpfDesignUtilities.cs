/*
 * Design-time helpers for the WPF property grid. They find the live object behind a property
 * entry, build a PropertyDescriptor for it and keep a property's XAML set or unset state in step
 * with that object. RefreshWholeInstance is the main path: it resolves the instance through
 * FindInstance, gets a descriptor from RetrievePropertyDescriptor and reconciles the values. When
 * the property carries RefreshProperties.All, it then calls RefreshInstance, which writes the
 * whole instance back into the XAML through ComponentModelDesignUtilities.SaveValue and reselects
 * the new model item. The remaining helpers search model items by their current value, merge type
 * attributes from two sources and show an error-list dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Xaml;

using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.Windows.Design.Extensibility;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Services;

using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    internal static class WpfDesignUtilities
    {
        /// <summary>
        /// Resolves through the owning PropertyEntry, so a null propertyValue yields null.
        /// </summary>
        [CanBeNull]
        public static object FindInstance([CanBeNull] PropertyValue propertyValue)
        {
            // ReSharper disable once ExceptionNotDocumented
            return FindInstance(propertyValue?.ParentProperty);
        }


        [CanBeNull]
        public static object FindInstance([CanBeNull] PropertyValue propertyValue, [CanBeNull] out ModelItem instanceModelItem)
        {
            // ReSharper disable once ExceptionNotDocumented
            return FindInstance(propertyValue?.ParentProperty, out instanceModelItem);
        }


        [CanBeNull]
        public static object FindInstance([CanBeNull] PropertyEntry property)
        {
            if (property == null)
                return null;
            var parentValue = property.ParentValue;

            // A non-null parent value wins; only when it is absent does the lookup fall back to
            // the current value of the editing context's primary selection.
            var parentValueValue = parentValue?.Value;
            if (parentValueValue != null)
                return parentValueValue;

            return property.Context?.Items?.GetValue<Selection>()?.PrimarySelection?.GetCurrentValue();
        }


        [CanBeNull]
        public static object FindInstance([CanBeNull] PropertyEntry property, [CanBeNull] out ModelItem instanceModelItem)
        {
            // The out item is cleared first, so every early return leaves it null.
            instanceModelItem = null;
            if (property == null)
                return null;

            var parentValue = property.ParentValue;
            var parentValueValue = parentValue?.Value;
            if (parentValueValue != null)
            {
                instanceModelItem = property.GetModelItem();
                return parentValueValue;
            }
            // In the fallback the out item and the returned object both come from the primary
            // selection, so they refer to the same element.
            var primarySelection = property.GetPrimarySelection();
            instanceModelItem = primarySelection;
            return primarySelection?.GetCurrentValue();
        }


        [CanBeNull]
        public static PropertyDescriptor RetrievePropertyDescriptor([CanBeNull] PropertyValue propertyValue, [CanBeNull] object instance)
        {
            // Both the name and the extra attributes are read from the owning PropertyEntry; the
            // attributes come through reflection and may be null.
            var propertyName = propertyValue?.ParentProperty?.PropertyName;
            var propertyAttributesOptional = WpfVSxxxxDesignUtilities.GetAttributesPropertyValueAsArray(propertyValue?.ParentProperty);
            PropertyDescriptor propertyDescriptorOptional = null;
            // The collection indexer returns null for an unknown name, and an empty name skips the
            // lookup, so either case yields a null descriptor.
            if (!String.IsNullOrEmpty(propertyName))
                propertyDescriptorOptional = TypeDescriptor.GetProperties(instance)[propertyName];
            // The descriptor is wrapped only when both parts exist; otherwise the plain
            // descriptor, or null, is returned.
            if (propertyAttributesOptional != null && propertyDescriptorOptional != null)
                propertyDescriptorOptional = new ComponentModel.AttributedPropertyDescriptor(propertyDescriptorOptional, propertyAttributesOptional);

            return propertyDescriptorOptional;
        }


        public static void RefreshWholeInstance([NotNull] PropertyValue propertyValue)
        {
            // ReSharper disable once ExceptionNotDocumented
            var propertyValueModelProperty = propertyValue.GetModelProperty();
            if (propertyValueModelProperty == null)
                return;

            // True only when the first RefreshPropertiesAttribute on the model property says All;
            // with no attribute this is false.
            bool refreshAll = (propertyValueModelProperty.GetAttributes(typeof(RefreshPropertiesAttribute))?.FirstOrDefault()
                as RefreshPropertiesAttribute)?.RefreshProperties == RefreshProperties.All;

            var instance = FindInstance(propertyValue);

            var instancePropertyDescriptor = RetrievePropertyDescriptor(propertyValue, instance);

            // Marks a reset that must wait until the parent's current value has been read; it is
            // set only when refreshAll is true.
            bool trueIsUnset = false;

            if (instancePropertyDescriptor != null && instance != null)
                if (instancePropertyDescriptor.WpfDesignerShouldSerializeValue(instance))
                {
                    // If the value is set in XAML, then "unset" it from the instance
                    if (!propertyValueModelProperty.IsSet)
                    {
                        // Under RefreshProperties.All the reset is deferred and applied to the
                        // parent's current value further down.
                        if (refreshAll)
                            trueIsUnset = true;
                        else
                            instancePropertyDescriptor.ResetValue(instance);
                    }
                }
                else
                {
                    // If the value is unset in XAML, then "change" it in the instance
                    if (propertyValueModelProperty.IsSet && !refreshAll)
                    {
                        // The live value is read before ClearValue and written back after it, so
                        // clearing the XAML setting leaves the instance with the value it already
                        // had.
                        object value = instancePropertyDescriptor.GetValue(instance);
                        propertyValueModelProperty.ClearValue();
                        instancePropertyDescriptor.SetValue(instance, value);
                    }
                }

            // Without RefreshProperties.All the reconciliation above is all that happens.
            if (!refreshAll)
                return;

            var instanceModelItem = propertyValueModelProperty.Parent;
            if (instanceModelItem is null)
                return;
            var parent = instanceModelItem.GetCurrentValue();
            // trueIsUnset is set only in the branch that checked the descriptor for null, so the
            // descriptor is non-null whenever this reset runs.
            if (parent != null & trueIsUnset)
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once AssignNullToNotNullAttribute
                instancePropertyDescriptor.ResetValue(parent);

            // The current value is read again so that any reset just made is carried into the
            // rewritten XAML.
            RefreshInstance(propertyValue, propertyValueModelProperty, instanceModelItem.GetCurrentValue());
        }


        /// <summary>
        /// An auxiliary function to invalidate the the "(optional) WPF designer control" after XAML has been changed.
        /// </summary>
        /// <param name="propertyValue">A property value that has changed.</param>
        /// <param name="modelProperty">Model property.</param>
        /// <param name="value">A value that was set.</param>
        private static void RefreshInstance([NotNull] PropertyValue propertyValue, [CanBeNull] ModelProperty modelProperty, [CanBeNull] object value)
        {
            if (modelProperty is null)
                modelProperty = propertyValue.GetModelProperty();
            var instanceModelItem = modelProperty?.Parent;
            if (instanceModelItem is null)
                return;
            var editingContext = propertyValue.ParentProperty?.Context;
            // Checked before the item is replaced, because SaveValue returns a different model
            // item that must be reselected in its place.
            var isPrimaryModelItem = propertyValue.ParentProperty?.Context?.Items?.GetValue<Selection>()?.PrimarySelection == instanceModelItem;
            string instanceName = instanceModelItem.Name;

            ModelItem results = null;
            var root = propertyValue.ParentProperty?.Context?.Services?.GetService<ModelService>()?.Root?.GetCurrentValue();

            // SaveValue gets the designer's root object through this context; root may be null
            // when no ModelService is available.
            PresentationContext presentationContext = new()
                {IsValid = true, RootObjectProvider = new RootObjectProvider(root)};

            // if the parent is a ModelProperty, use it to get the value type
            var sourceModelProperty = instanceModelItem.Source;
            // An item held in a property is saved back through that source property.
            if (sourceModelProperty != null)
                results = ComponentModelDesignUtilities.SaveValue(sourceModelProperty, value, instanceName, presentationContext);
            else
            {
                // otherwise, check if it's in a collection
                var collectionParent = instanceModelItem.Parent;
                var modelItemCollection = collectionParent?.Content?.Collection;
                // The collection path runs only if the item is actually in its parent's
                // collection; otherwise results stays null and nothing is reselected.
                if (modelItemCollection != null && modelItemCollection.Contains(instanceModelItem))
                    using (var editScope = collectionParent.BeginEdit())
                    {
                        // removing item while within a "using block" effectively blocks changes from being
                        // sent to the designer but appends changes to the the collection after "block" exits
                        // (only works if item is within a collection property)

                        modelItemCollection.Remove(instanceModelItem);
                        // The old item is removed and the value is saved into the same collection
                        // inside one edit scope, which Complete then commits.
                        results = ComponentModelDesignUtilities.SaveValue(modelItemCollection, value, instanceName, presentationContext);
                        if (editScope != null)
                            editScope.Complete();
                    }
            }

            // The new item is reselected only if the old one was the primary selection, so the
            // property grid keeps showing the same element.
            if (results != null)
                if (isPrimaryModelItem)
                    SelectionOperations.SelectOnly(editingContext, results);
        }


        [CanBeNull]
        internal static ModelItem FindFirstNoTypeElement<T>([NotNull] ModelItem root)
            where T: class
        {
            // Collects the contained items whose current value is not a T; the first key found is
            // returned, or root when none qualifies.
            var dictionary = root.GetAllContentedModelItemsWithNames(mi => mi != null && !(mi.GetCurrentValue() is T));
            return dictionary.Keys.FirstOrDefault() ?? root;
        }


        [NotNull, ItemNotNull]
        internal static IEnumerable<Attribute> GetAttributes([NotNull] Type type)
        {
            // Designer metadata attributes, including those of base types, come first and are
            // empty when no metadata store is found; reflected attributes follow, and duplicates
            // are kept.
            IEnumerable<Attribute> metadataAttributes = WpfVSxxxxDesignUtilities.GetMetadataAttributes(type, null, true);

            IEnumerable<Attribute> classAttributes = type.GetCustomAttributes(true).OfType<Attribute>();

            return metadataAttributes.Concat(classAttributes);
        }


        /// <summary>
        /// Searches for the specified objects
        /// </summary>
        /// <param name="root">The root of the (content) tree to search in.</param>
        /// <param name="searchObjects">The objects to search for.</param>
        [NotNull, ItemCanBeNull]
        public static ModelItem[] SearchModelItems([NotNull] ModelItem root, [NotNull] object[] searchObjects)
        {
            var modelItems = root.GetAllContentedModelItems();
            // The result slots run parallel to searchObjects, so results[i] holds the item whose
            // current value is searchObjects[i], or null.
            int n = searchObjects.Length;
            var results = new ModelItem[n];
            // ReSharper disable once ForCanBeConvertedToForeach
            for (int i = 0; i < n; i++)
                results[i] = null;
            // An empty search returns the empty array at once.
            if (n <= 0)
                return results;

            foreach (var modelItem in modelItems)
            {
                // ReSharper disable once ExceptionNotDocumented
                var currentValue = modelItem?.GetCurrentValue();
                // Matching is by reference. Example: if A appears at slots 0 and 2, only slot 0 is
                // filled because of the break. If two items hold the same object, the later one
                // overwrites the earlier.
                if (currentValue != null)
                    for (int i = 0; i < n; i++)
                        if (searchObjects[i] == currentValue)
                        {
                            results[i] = modelItem;
                            break;
                        }
            }
            return results;
        }


        public static void ShowError([CanBeNull, LocalizationRequired] string title, [CanBeNull, LocalizationRequired] string labelText,
            [NotNull] System.Collections.Generic.IEnumerable<Exception> exceptions)
        {
            using (
                ErrorListForm dialog = new ErrorListForm())
            {
                dialog.Text = title;

                // The label is looked up by its control name, searching nested controls; a null
                // labelText keeps the dialog's own text.
                var labelControlOptional = dialog.Controls.Find("label1", true).FirstOrDefault() as System.Windows.Forms.Label;
                if (labelText != null && labelControlOptional != null)
                    labelControlOptional.Text = labelText;

                dialog.Exceptions = exceptions;
                // The dialog is shown modally and disposed by the using block after it closes.
                dialog.ShowDialog();
            }
        }
    }
}
