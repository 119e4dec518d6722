using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Services;
using JetBrains.Annotations;
using BriviNex.BaseLib;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Drawing;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// Dialog editor for collection-valued properties; the inline template comes from editor
    /// resources and the dialog opens an item editor over the collection's components.
    /// </summary>
    internal class NamedValueCollectionEditor : DialogPropertyValueEditor
    {
        [NotNull]
        private readonly EditorResources _editorResources = new EditorResources();

        public NamedValueCollectionEditor()
        {
            Contract.Ensures(_editorResources != null);

            // If the resource key is missing or is not a DataTemplate, the template is left null.
            this.InlineEditorTemplate = _editorResources["NamedValueCollectionEditorTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Hook called with the edited items each time the dialog is closed without cancelling;
        /// returning false reopens the dialog with those same items.
        /// </summary>
        public virtual bool ValidateObjectsBeforeSave([NotNull] IEnumerable<object> objects)
        {
            Contract.Requires(objects != null);

            return true;
        }

        public override void ShowDialog([CanBeNull] PropertyValue propertyValue, [CanBeNull] IInputElement commandSource)
        {
            try
            {
                // The virtual validator is passed as a delegate so subclasses such as
                // ComponentBagEditor can take part in the static editing flow.
                InternalShowDialog(propertyValue, commandSource, ValidateObjectsBeforeSave);
            }
            catch (Exception exception)
            {
                // Any failure is shown to the user rather than propagated into the designer host.
                ExceptionBox.Show(exception);
            }
        }

        private static void InternalShowDialog([CanBeNull] PropertyValue propertyValue, [CanBeNull] IInputElement commandSource,
            [CanBeNull] Func<IEnumerable<object>, bool> validateObjectsBeforeSave)
        {
            // A null property value means there is nothing to edit, so the call returns quietly.
            if (propertyValue == null)
                return;

            ModelItem primarySelection = propertyValue.GetPrimarySelection();
            if (primarySelection == null)
                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_PrimarySelectionNotFoundText);

            ModelProperty modelProperty = propertyValue.GetModelProperty();

            if (modelProperty == null)
                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_ModelPropertyCollectionNotFoundText);

            FrameworkElement frameworkElement = primarySelection.Root?.GetCurrentValue() as FrameworkElement;

            if (frameworkElement == null)
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);

            // The runtime type of an existing value takes precedence over the declared property
            // type, so a derived collection is edited as itself.
            Type valueType = propertyValue.Value?.GetType() ?? modelProperty.PropertyType;
            bool isValueNewlyCreated = false;

            ModelProperty collectionModelProperty = modelProperty;
            Attribute[] attributes = null;
            string propertyName = null;
            object instance = null;

            if (valueType != null)
            {
                // A type that is not enumerable is treated as a single item whose content property
                // holds the collection.
                if (!typeof(IEnumerable<>).IsAssignableFrom(valueType) && !typeof(IEnumerable).IsAssignableFrom(valueType))
                {
                    // A single item. It may be single item in collection but it is just a single item from "our" point of view;
                    // i.e. we need to obtain the content property. E.g. "CallbackInfo".
                    // First try to see if a ContentPropertyAttribute is present, anywhere in the hierarchy, to avoid unnecessarily instantiating the value.
                    string contentPropertyName = valueType.GetCustomAttributeOnNearestLevel<ContentPropertyAttribute>(true)?.Name;
                    if (contentPropertyName != null)
                    {
                        if (propertyValue.Value == null)
                        {
                            // The value does not exist. Create it in the editing scope.
                            using (ModelEditingScope scope = primarySelection.BeginEdit(Resource1.NamedValueCollectionEditor_EditingScopeDescription_CreateValueInContentPropertyText))
                            {
                                // The value is created inside an editing scope so the designer
                                // records it as one undoable change.
                                propertyValue.Value = TypeDescriptor.CreateInstance(null, valueType, new Type[0], new object[0]);
                                // ReSharper disable once PossibleNullReferenceException
                                scope?.Update();
                                scope?.Complete();
                            }

                            // Remembered so that an empty result can undo the creation afterwards.
                            isValueNewlyCreated = true;
                        }

                        instance = propertyValue.Value;

                        // Attributes come from the content property rather than from the wrapped
                        // parent property.
                        attributes = propertyValue.ParentProperty.GetAttributesPropertyValueOfProperty(contentPropertyName);
                        collectionModelProperty = modelProperty.Value?.Properties?.Find(contentPropertyName);
                        propertyName = contentPropertyName;
                    }
                }
                else
                {
                    // A collection.
                    attributes = propertyValue.ParentProperty.GetAttributesPropertyValueAsArray();
                    propertyName = propertyValue.ParentProperty?.PropertyName;
                    // Note: This should not be the instance per se; instead, the custom attributes should be taken from the ParentProperty attached to PropertyValue.
                    instance = WpfDesignUtilities.FindInstance(propertyValue);
                }

                // ReSharper disable once ConstantConditionalAccessQualifier
                if ((collectionModelProperty?.Collection) == null || instance == null)
                    throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_FailedtoObtainInformationText);

                EditNamedValueCollection(primarySelection, valueType, collectionModelProperty, instance, propertyName, attributes, validateObjectsBeforeSave);

                // A value created only to open the dialog is removed again if the user left its
                // collection empty.
                if (isValueNewlyCreated && (collectionModelProperty.Collection.Count == 0))
                {
                    propertyValue.Value = null;
                }
            }
        }

        /// <summary>
        /// Edits a collection of values given by a <see cref="ModelProperty"/>.
        /// </summary>
        /// <param name="anyModelItem">Any <see cref="ModelItem"/>, having access to the WPF root element.</param>
        /// <param name="propertyType">Type of the collection property.</param>
        /// <param name="collectionModelProperty">The <see cref="ModelProperty"/> holding an <see cref="ModelItemCollection"/>.</param>
        /// <param name="instance">Instance of the model item this collection is part of.</param>
        /// <param name="collectionPropertyName">Name of the collection property on the model item this collection is part of.</param>
        /// <param name="attributes">Attributes on the collection property.</param>
        /// <param name="validateObjectsBeforeClose">A delegate that performs custom validation just before the dialog is closed.</param>
        internal static void EditNamedValueCollection([NotNull] ModelItem anyModelItem, [NotNull] Type propertyType,
            [NotNull] ModelProperty collectionModelProperty, [NotNull] object instance,
            [CanBeNull] string collectionPropertyName, [CanBeNull] Attribute[] attributes,
            [CanBeNull] Func<IEnumerable<object>, bool> validateObjectsBeforeClose)
        {
            // Requires the model item, the property type, the collection property and the instance
            // to be non-null.
            Contract.Requires(anyModelItem != null);
            Contract.Requires(propertyType != null);
            Contract.Requires(collectionModelProperty != null);
            Contract.Requires(instance != null);

            // ReSharper disable once PossibleNullReferenceException
            ModelService modelService = anyModelItem.Context?.Services?.GetService<ModelService>();
            if (modelService == null)
                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_ModelServiceNotFoundText);
            // ReSharper disable once PossibleNullReferenceException
            ModelItem rootModelItem = modelService.Root;
            // The root must have a live instance, since components are resolved against it.
            if (rootModelItem?.GetCurrentValue() == null)
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);

            Contract.Assume(rootModelItem != null);

            if (collectionModelProperty.Collection == null)
                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_CollectionModelPropertyDoesNotCcontainCollectionText);

            if (instance == null)
                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_InstanceNotFound);

            // The path is captured before the dialog opens so the property can be found again if
            // the root is replaced by an Undo while editing.
            IEnumerable<PropertyIdentifier> propertyIdentifierPath = collectionModelProperty.GetPath();

            Version projectVersion;
            // ReSharper disable once PossibleNullReferenceException
            string projectName = anyModelItem.FindProjectName(out projectVersion);

            try
            {
                DesignerHost designerHost;
                List<IComponent> components;
                Dictionary<object, object> swapPunningDictionary;
                ModelProperty extensionsModelProperty;

                // Fills the host, its components, the swap map and the extensions property; the
                // finally block always releases what this sets up through UnblockAndReset.
                ComponentModelDesignInstances.Current.PrepareForEditing(rootModelItem, collectionModelProperty, out designerHost, out components,
                    out swapPunningDictionary, out extensionsModelProperty);

                NewItemTypesCollectionEditor editor = new NewItemTypesCollectionEditor(
                    collectionModelProperty.PropertyType ?? typeof(Collection<object>), SizeFactors.Large);
                // Components removed in the dialog are also removed from the designer host.
                editor.InstanceRemoved += (sender, e) =>
                {
                    IComponent component = e?.Instance as IComponent;
                    // ReSharper disable once PossibleNullReferenceException
                    // (A bug in ReSharper )
                    if (component != null)
                        designerHost.Remove(component);
                };

                editor.ItemPresentation = new ComponentPresentation();

                PropertyDescriptor propertyDescriptor = null;
                if (!string.IsNullOrEmpty(collectionPropertyName))
                {
                    propertyDescriptor = TypeDescriptor.GetProperties(instance)[collectionPropertyName];
                }

                // Currently, AttributedPropertyDescriptor is being used only to hold the attributes; it is
                // not meant for their getting/setting (e.g. the GetValue, SetValue methods will fail).
                if (attributes != null && propertyDescriptor != null)
                {
                    // This wrapper only carries the attributes for type editors; calls to GetValue
                    // and SetValue on it fail.
                    propertyDescriptor = new AttributedPropertyDescriptor(propertyDescriptor, attributes);
                }

                // Add the new project service, otherwise e.g. TypeConverter that calls ITypeResolutionService::GetType
                // will get wrong project name (and project version).
                if (projectName != null)
                {
                    designerHost.AddService(typeof(ProjectService), new ProjectService(projectName, projectVersion));
                }

                TypeResolutionService typeResolutionService = new TypeResolutionService();
                // ReSharper disable once PossibleNullReferenceException
                designerHost.AddService(typeof(ITypeResolutionService), typeResolutionService);

                designerHost.AddService(typeof(System.Windows.Forms.Design.IUIService), UIService.Current);

                EditorTypeDescriptorContext editorTypeDescriptorContext = new EditorTypeDescriptorContext(
                    propertyDescriptor, null, null, designerHost);
                EditorServiceProvider editorServiceProvider = new EditorServiceProvider(new WindowsFormsEditorService());

                // Custom serialization synchronization
                designerHost.ComponentRemoved += DesignerHost_ComponentRemoved;

                IEnumerable<object> results = editor.EditValue(editorTypeDescriptorContext, editorServiceProvider, components)
                    as IEnumerable<object>;
                object[] newValues = results?.ToArray();

                // Reopens the editor with the last results until the user cancels or validation
                // succeeds.
                while (!editor.ChangesCanceled && ((validateObjectsBeforeClose != null) && !validateObjectsBeforeClose(newValues)))
                {
                    results = editor.EditValue(editorTypeDescriptorContext, editorServiceProvider, newValues) as IEnumerable<object>;
                    newValues = results?.ToArray();
                }

                // Unhooked before saving, so removals made during the save do not reset
                // references.
                designerHost.ComponentRemoved -= DesignerHost_ComponentRemoved;

                // Reset runs before the collection is written back; UnblockAndReset in the finally
                // block still runs afterwards.
                ComponentModelDesignInstances.Current.Reset();

                if (!editor.ChangesCanceled && (newValues != null))
                {
                    ComponentExtensionCollection componentExtensions = new ComponentExtensionCollection();

                    // Verify that there was not an Undo meanwhile.
                    // ReSharper disable once PossibleNullReferenceException
                    ModelService newModelService = anyModelItem.Context.Services.GetService<ModelService>();
                    if (newModelService == null)
                        throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_ModelServiceNotFoundText);

                    // ReSharper disable once PossibleNullReferenceException
                    ModelItem newRootModelItem = newModelService.Root;
                    if (newRootModelItem == null)
                        throw new InvalidOperationException(Resource1.RootElementNotFoundText);

                    if (newRootModelItem != rootModelItem)
                    {
                        // An Undo was made in the meantime; we need to update the collectionModelProperty variable.
                        // ReSharper disable once PossibleNullReferenceException
                        collectionModelProperty = newRootModelItem.FindModelProperty(propertyIdentifierPath);
                        if (collectionModelProperty?.Collection == null)
                            throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_VerifyBaseLibReferenceText);

                        extensionsModelProperty = collectionModelProperty.GetExtensionsModelProperty();
                    }

                    // ReSharper disable once PossibleNullReferenceException
                    if (collectionModelProperty.Collection == null)
                        throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_CollectionModelPropertyDoesNotCcontainCollectionText);

                    // ReSharper disable once PossibleNullReferenceException
                    ModelItem collectionParentModelItem = collectionModelProperty.Parent;
                    if (collectionParentModelItem == null)
                        throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_CollectionModelItemNotFoundText);

                    // All writes below form a single editing scope, so the save is one undo step.
                    using (var componentListEditingScope = collectionParentModelItem.BeginEdit())
                    {
                        List<string> componentNameList = new List<string>();

                        // The collection is cleared and rebuilt in the dialog's order; cancelling
                        // the dialog leaves it untouched.
                        collectionModelProperty.Collection.Clear();

                        PresentationContext rootObjectProviderContext = new PresentationContext
                        {
                            RootObjectProvider = new RootObjectProvider(newRootModelItem.GetCurrentValue()),
                            IsValid = true,
                        };

                        foreach (object item in newValues)
                        {
                            // Remove the swap-punning record in case we are replacing the old object
                            // with another one

                            var objects = swapPunningDictionary.Where(keyPair => keyPair.Value == item).Select(keyPair => keyPair.Key).ToList();
                            if (objects.Any())
                                swapPunningDictionary.RemoveRange(objects);

                            // If this is a NamedValue, we need to use the Name of the object from the NamedValue in serialization;
                            // and if this is a Component but not NamedValue, we need to call its GetName, not rely on
                            // its container.

                            NamedValue namedValue = item as NamedValue;
                            IComponent namedValueComponent = item as IComponent;
                            if (namedValue != null)
                            {
                                collectionModelProperty.Collection.SaveValue(namedValue.Value, namedValue.Name,
                                    rootObjectProviderContext);
                                // Names are recorded so the components pass below does not save
                                // their extensions a second time.
                                componentNameList.TryAddNew(namedValue.Name);

                                // As we copied *Value* to the collection, we must dispose the NamedValue itself to avoid memory leaks
                                // of components
                                namedValue.Dispose();
                            }
                            else
                            {
                                string name = namedValueComponent?.Site?.Name;
                                collectionModelProperty.Collection.SaveValue(item, name, rootObjectProviderContext);
                                // ReSharper disable once AssignNullToNotNullAttribute -- Would be weird to have a null check here.
                                if (!string.IsNullOrEmpty(name))
                                    componentNameList.TryAddNew(name);
                            }

                            if (namedValueComponent != null)
                            {
                                // Extender settings of collection items are gathered and saved
                                // together after this loop.
                                componentExtensions.AddRange(namedValueComponent.GetExtenderExtensions(useDesignTimeProperties: true));
                            }
                        }

                        Contract.Assume(rootObjectProviderContext != null);

                        // We need to save even the elements not present in the components collection -- e.g. a user can remove
                        // them in the collection editor by hand.
                        foreach (ModelItem ancestorOrSelfElement in newRootModelItem.GetAllContentedModelItems())
                        {
                            IComponent component = null;

                            object element = ancestorOrSelfElement.GetCurrentValue();
                            if (element != null)
                            {
                                // The component is found by its element first and falls back to a
                                // lookup by name.
                                component = designerHost.Components.FindComponentWithElement(element);
                            }

                            // When an element is not in the components collection (e.g. a user
                            // removed it in the collection editor), we need to save the elements that are not components;
                            // we do it by the maintained list of components (componentNameList).
                            string elementName = ancestorOrSelfElement.Name;
                            if (!string.IsNullOrEmpty(elementName))
                            {
                                componentNameList.TryAddNew(elementName);
                            }

                            // Some elements are known in PresentationFramework to be linked with the name of components they represent;
                            // this is especially important for extenders.
                            if (component == null)
                            {
                                string name = ancestorOrSelfElement.Name;
                                if (name != null)
                                    component = designerHost.Components.FindComponentByName(name);
                            }

                            if (component != null)
                            {
                                // Save the extensions from that components in the components collection
                                IEnumerable<ComponentExtension> extenderExtensions = component.GetExtenderExtensions(useDesignTimeProperties: true);
                                ancestorOrSelfElement.SaveElementExtensions(extenderExtensions);
                            }
                        }

                        // Save the extensions form components in the collection of components, that have not been saved.
                        foreach (IComponent component in designerHost.Components)
                        {
                            string name = component.Site?.Name;
                            // Components without a site name, or already saved by name, are
                            // skipped.
                            if (!String.IsNullOrEmpty(name) && !componentNameList.Contains(name))
                            {
                                componentExtensions.AddRange(component.GetExtenderExtensions(useDesignTimeProperties: true));
                            }
                        }

                        if (componentExtensions.Any())
                        {
                            if (extensionsModelProperty != null)
                            {
                                extensionsModelProperty.SaveComponentExtensions(componentExtensions);
                            }
                            else
                            {
                                // Extender settings cannot be saved when there is no extensions
                                // property to hold them.
                                throw new InvalidOperationException(Resource1.NamedValueCollectionEditor_CannotSaveExtenderPropertiesText);
                            }
                        }
                        else
                        {
                            // With no extensions at all, stale extender settings are cleared.
                            extensionsModelProperty?.ClearValue();
                        }

                        componentListEditingScope.Complete();
                    }
                }

                // Release objects that we got but decided not to put into the collection.
                newValues = null;
                // Whatever is still in the swap map was not written to the model and is disposed
                // here.
                foreach (object from in swapPunningDictionary.Values)
                {
                    (from as IDisposable)?.Dispose();
                }
                swapPunningDictionary.Clear();
            }
            finally
            {
                ComponentModelDesignInstances.Current.UnblockAndReset();
            }
        }

        /// <summary>
        /// When a component is removed, references to it in the remaining components are reset. The
        /// map sends the removed component to null.
        /// </summary>
        private static void DesignerHost_ComponentRemoved([NotNull] object sender, [NotNull] ComponentEventArgs e)
        {
            Contract.Requires(sender != null);
            Contract.Requires(e != null);

            DesignerHost designerHost = sender as DesignerHost;
            if (designerHost?.Components == null)
                return;

            if (e.Component == null)
                return;

            Dictionary<object, object> swapPunningDictionary =
                new Dictionary<object, object>(ReferenceEqualityComparer<object>.Instance) { { e.Component, null } };

            foreach (object component in designerHost.Components)
            {
                // Named references are skipped and keep pointing at the name.
                if (component is INamedReference)
                    continue;

                PresentationAdjustmentUtilities.AdjustObject(component, PropertyBehaviors.ResetReference, null, swapPunningDictionary);
            }
        }
        
        // ReSharper disable once InconsistentNaming
        [UsedImplicitly]
        private void ObjectInvariant()
        {
            Contract.Invariant(_editorResources != null);
        }
    }
}
