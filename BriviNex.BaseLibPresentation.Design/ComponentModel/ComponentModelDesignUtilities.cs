/*
 * Design-time helpers that find where extension objects are stored in the designer model and write
 * them back. An element keeps its extensions in the attached Live.Extensions property, under an
 * inner "Extensions" collection. A named component keeps its extensions in the "Extensions"
 * collection of the component bag attached to the root. AsExtendee and GetExtensionsModelProperty
 * decide which of these two stores applies. GetExtensionsModelItemCollection creates the stored
 * value when it is missing. The SaveSetExtendedProperty overloads replace one matching entry, and
 * SaveComponentExtensions/SaveElementExtensions rewrite a whole list, clearing the property
 * whenever nothing is left in it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Extensions;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{

internal static partial class ComponentModelDesignUtilities
{

/// <summary>
/// Returns the current value only when it is a FrameworkElement, or an IComponent whose model item
/// has a non-empty name; a null item or any other value gives null.
/// </summary>
[CanBeNull]
public static object AsExtendee([CanBeNull] ModelItem modelItem)
{
    var currentValue = (modelItem == null ? null : modelItem.GetCurrentValue());
    if (currentValue is System.Windows.FrameworkElement)
        return currentValue;
    else if (currentValue is System.ComponentModel.IComponent)
    {
        // If IComponent has been selected from a property window (e.g. "ButtonBlock"), it is the Site's Instance.
        // The property has not been selected.
        if (! String.IsNullOrEmpty(modelItem.Name))
            return currentValue;
    }
    // Reached for a null item, a null value, an unnamed component or any other type of value.
    return null;
}

/// <summary>
/// Picks the store by the extendee's current value. For an element it returns the attached
/// property, a null extendee name and the inner name "Extensions". For a component it returns the
/// root bag's Extensions property, the extendee name and a null inner name. That null inner name
/// later tells the save code to use the property's own collection and to compare extendees.
/// </summary>
[NotNull]
public static ModelProperty GetExtensionsModelProperty([NotNull] ModelItem extendeeModelItem,
    [CanBeNull] out string extendeeNameIfComponent, [CanBeNull] out string extensionsPropertyName)
{
    // PROBLEM: The parent element is not obtained when selecting a widget from the Document Outline pane.
    //          The parent property is also not obtained when when selecting a widget from the Document Outline pane.
    //          In either case, this can be detected, because the current value (GetCurrentValue()) maps to the widget, not to the extendee (Source).
    //          The current value has still been obtained correctly.

    var currentValue = extendeeModelItem.GetCurrentValue();
    if (currentValue is System.Windows.FrameworkElement)
    {
        extendeeNameIfComponent = null;
        extensionsPropertyName = "Extensions";
        return GetElementExtensionsModelProperty(extendeeModelItem);
    }
    else if (currentValue is System.ComponentModel.IComponent)
    {
        // A component needs a name because entries in the shared root bag tell extendees apart
        // only by name (see SaveExtendedModelProperty).
        var extendeeName = extendeeModelItem.Name;
        if (String.IsNullOrEmpty(extendeeName))
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture,
                Resource1.ExtendeeMustHaveNameTextFormat, currentValue));
        var root = extendeeModelItem.Root;
        if (root == null)
            throw new InvalidOperationException(Resource1.RootElementNotFoundText);
        extendeeNameIfComponent = extendeeName;
        ModelProperty pComponentBagProperty;
        // Only the out property is used; if no bag is found it stays null and the next call
        // throws.
        GetRootComponentBag(root, out pComponentBagProperty);
        var result = GetExtensionsModelPropertyNotNull(pComponentBagProperty);
        extensionsPropertyName = null;
        return result;
    }

    // Also reached when the current value is null.
    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture,
        Resource1.ModelItemCannotBeAsExtendeeTextFormat, extendeeModelItem));
}

/// <summary>
/// Follows property, then value, then its "Extensions" sub-property; a null at any link throws
/// instead of returning null.
/// </summary>
[NotNull]
public static ModelProperty GetExtensionsModelPropertyNotNull([CanBeNull] ModelProperty componentBagProperty)
{
    var result = componentBagProperty?.Value?.Properties?.Find("Extensions");
    if (result == null)
        throw new InvalidOperationException(Resource1.ComponentBagExtensionsPropertyNotFoundText);
    return result;
}

[NotNull]
public static ModelItemCollection GetExtensionsModelItemCollection(
    [NotNull] ModelProperty elementExtensionsModelProperty, [CanBeNull] string extensionsPropertyName)
{
    // If the property holds no current value, a new instance of its declared type is created
    // through the parameterless constructor and set, so a collection exists before items are
    // added. If the declared type is null, the value stays null.
    var extensionsValue = ((elementExtensionsModelProperty.Value?.GetCurrentValue()) == null
        ? ((elementExtensionsModelProperty.PropertyType == null) ? null : elementExtensionsModelProperty.SetValue(Activator.CreateInstance(elementExtensionsModelProperty.PropertyType)))
        : elementExtensionsModelProperty.Value);
    // A null name means the property itself is the collection (root bag case). A name means the
    // collection is a sub-property of the value, for example "Extensions" inside the
    // Live.Extensions object.
    var extensionsCollection = (extensionsPropertyName == null ? elementExtensionsModelProperty.Collection
        : extensionsValue?.Properties?.Find(extensionsPropertyName)?.Collection);
    if (extensionsCollection == null)
        throw new InvalidOperationException(Resource1.ExtensionsCollectionNotFoundText);

    return extensionsCollection;
}

public static void SaveSetExtendedProperty(
    [NotNull] ModelProperty extensionsModelProperty, [NotNull] SetExtendedProperty setExtendedProperty,
    [CanBeNull] IPresentationContext presentationContext, [CanBeNull] string extensionsPropertyName)
{
    // This call may create and set a new container, which is why an empty result is cleared again
    // below.
    var extensionsModelItemCollection = GetExtensionsModelItemCollection(extensionsModelProperty,
        extensionsPropertyName);
    // The root component bag (no property name) holds the settings of every component, so there
    // the extendee is compared too.
    SaveSetExtendedProperty(extensionsModelItemCollection, setExtendedProperty, presentationContext, extensionsPropertyName == null);
    // Clears the property when nothing remains, so an empty, possibly just-created container is
    // not kept set.
    if (!extensionsModelItemCollection.Any())
        extensionsModelProperty.ClearValue();
}

/// <summary>
/// Works as a replace. It removes at most one entry with the same property name, the same provider
/// name, and the same extendee name when compareExtendee is true. It then adds the new object only
/// if ShouldSerialize is true, so a value that no longer needs saving is simply removed.
/// </summary>
public static void SaveSetExtendedProperty(
    [NotNull] ModelItemCollection extensionsModelItemCollection, [NotNull] SetExtendedProperty setExtendedProperty,
    [CanBeNull] IPresentationContext presentationContext, bool compareExtendee)
{
    // Remove an existing extended property
    ModelItem existingModelItem = null;
    var providerName = PresentationComponentModelUtilities.GetObjectName(setExtendedProperty.Provider);
    var extendeeName = (compareExtendee ? PresentationComponentModelUtilities.GetObjectName(
        setExtendedProperty.Extendee) : null);
    // The loop stops at the first match, so later duplicates of the same key are left in place.
    foreach (ModelItem modelItem in extensionsModelItemCollection)
    {
        var extension = (modelItem == null ? null : modelItem.GetCurrentValue()) as SetExtendedProperty;
        if (extension != null && String.Equals(extension.PropertyName, setExtendedProperty.PropertyName))
        {
            if (!compareExtendee || String.Equals(extendeeName, PresentationComponentModelUtilities.GetObjectName(extension.Extendee)))
            {
                // An entry with no provider matches only a new property whose provider has no name
                // (null or empty). For example, a new provider named "p1" skips such an entry and
                // goes on looking.
                if (extension.Provider == null)
                {
                    if (!String.IsNullOrEmpty(providerName))
                        continue;
                    existingModelItem = modelItem;
                    break;
                }
                if (String.Equals(providerName, PresentationComponentModelUtilities.GetObjectName(extension.Provider)))
                {
                    existingModelItem = modelItem;
                    break;
                }
            }
        }
    }
    // The removal happens after the loop, so the collection is not changed while it is being
    // enumerated.
    if (existingModelItem != null)
        extensionsModelItemCollection.Remove(existingModelItem);

    // Save the new extended property
    if (setExtendedProperty.ShouldSerialize())
    {
        // Goes through AdjustAndSaveValue with Add as the save action and no name.
        SaveValue(extensionsModelItemCollection, setExtendedProperty, null, presentationContext);
    }
}

/// <summary>
/// An element owns its own collection, so the inner "Extensions" name is passed and extendees are
/// not compared.
/// </summary>
public static void SaveSetElementExtendedProperty(
    [NotNull] ModelItem elementModelItem, [NotNull] SetExtendedProperty setExtendedProperty,
    [CanBeNull] IPresentationContext presentationContext)
{
    SaveSetExtendedProperty(GetElementExtensionsModelProperty(elementModelItem), setExtendedProperty,
        presentationContext, "Extensions");
}

[NotNull]
public static ModelProperty GetElementExtensionsModelProperty([NotNull] ModelItem elementModelItem)
{
    // Builds the identifier from the Live type and the registered name of ExtensionsProperty, so
    // Find locates the attached property on the element.
    var extensionsPropertyIdentifier = new PropertyIdentifier(
        typeof(BriviNex.BaseLib.Presentation.ComponentModel.Live), BriviNex.BaseLib.Presentation.ComponentModel.Live.ExtensionsProperty.Name);
    var result = elementModelItem.Properties?.Find(extensionsPropertyIdentifier);
    if (result == null)
        throw new InvalidOperationException(Resource1.LiveExtensionsAttachedPropertyNotFoundText);
    return result;
}

/// <summary>
/// The order matters. First it puts the value on the SetExtendedProperty behind the parent item.
/// Then it goes up one more parent to the item that holds the extensions. Last, it writes the whole
/// object back through the replace logic, which removes the old entry and adds it again only if it
/// should serialize.
/// </summary>
public static void SaveExtendedModelProperty([NotNull] ExtendedModelProperty valueExtendedModelProperty,
    [CanBeNull] object value)
{
    // Set proper value to SetExtendedProperty
    var pPropertyModelItem = valueExtendedModelProperty.Parent;
    var pSetExtendedProperty = pPropertyModelItem?.GetCurrentValue() as SetExtendedProperty;
    if (pSetExtendedProperty == null)
        throw new InvalidOperationException(Resource1.SetExtendedPropertyIsUnknownText);
    pSetExtendedProperty.Value = value;

    // Determine the owner (Live.Extensions)
    var extensionsContainerModelItem = pPropertyModelItem.Parent;
    if (extensionsContainerModelItem == null)
        throw new InvalidOperationException(Resource1.SetExtendedPropertyHaveNoParentText);

    // Get the relevant Extensions ModelProperty, and save the SetExtendedProperty object.
    string extendeeNameIfComponent;
    // Both out values are set by GetExtensionsModelProperty, which throws instead of returning for
    // unsupported items.
    string extensionsPropertyName;
    var pExtensionsModelProperty = GetExtensionsModelProperty(extensionsContainerModelItem,
        out extendeeNameIfComponent, out extensionsPropertyName);
    if (extendeeNameIfComponent == null)
        SaveSetExtendedProperty(pExtensionsModelProperty, pSetExtendedProperty, null, extensionsPropertyName);
    else
    {
        // The Extendee is set before saving because the root-bag path (null inner name) matches
        // the entry to replace by extendee name.
        pSetExtendedProperty.Extendee =
            new NamedReference(extendeeNameIfComponent);
        SaveSetExtendedProperty(pExtensionsModelProperty, pSetExtendedProperty, null, null);
    }
}

/// <summary>
/// Replaces the whole Extensions collection of the root bag with the given list. Null or empty
/// input clears the property, and only if it is set. Null items are skipped and each other item is
/// adjusted with flag true. SetExtendedProperty items go through the replace logic with extendee
/// comparison, so for one extendee, property and provider only the last one is kept; other items
/// are added as is.
/// </summary>
public static void SaveComponentExtensions([NotNull] this ModelProperty extensionsModelProperty,
    [CanBeNull] IEnumerable<BriviNex.BaseLib.Presentation.ComponentModel.ComponentExtension> extensions)
{
    // The list is copied to an array once, so it is enumerated only once here.
    var extensionsArray = (extensions == null ? null : extensions.ToArray());
    if (extensionsArray == null || !extensionsArray.Any())
    {
        if (extensionsModelProperty.IsSet)
            extensionsModelProperty.ClearValue();
        return;
    }

    // A null name makes the property itself the collection, as for the root bag.
    var extensionsModelItemCollection = GetExtensionsModelItemCollection(extensionsModelProperty, null);
    // Cleared first, so the result holds only the items passed in.
    extensionsModelItemCollection.Clear();
    foreach (var componentExtension in extensionsArray)
    {
        if (componentExtension != null)
        {
            // Move IPresentationContext from the extension into ModelProperty
            var extensionToSave = AdjustmentDesignUtilities.AdjustExtensionBeforeSave(componentExtension, true);
            var setExtendedProperty = extensionToSave as SetExtendedProperty;
            if (setExtendedProperty != null)
                SaveSetExtendedProperty(extensionsModelItemCollection, setExtendedProperty, null, true);
            else
                extensionsModelItemCollection.Add(extensionToSave);
        }
    }
    // PROBLEM: This should not be normally needed, but the IsSet of an empty property would return false after this method.
    // Calling UpdateModel in ComponentExtensionListDependencyProperty.SaveValueInternal() should be better,
    // but might adversely impact other operations. Probably need to study it.
    if (!extensionsModelItemCollection.Any())
        extensionsModelProperty.ClearValue();
}

/// <summary>
/// Same as SaveComponentExtensions, but for an element's attached property. Items are adjusted with
/// flag false, items that are not IElementExtension after adjustment are dropped, and extendees are
/// not compared. The attached property is looked up before the empty check, so an element without
/// it throws even for empty input.
/// </summary>
public static void SaveElementExtensions([NotNull] this ModelItem elementModelItem,
    [CanBeNull] IEnumerable<BriviNex.BaseLib.Presentation.ComponentModel.ComponentExtension> extensions)
{
    var extensionsModelProperty = GetElementExtensionsModelProperty(elementModelItem);
    var extensionsArray = (extensions == null ? null : extensions.ToArray());
    if (extensionsArray == null || !extensionsArray.Any())
    {
        if (extensionsModelProperty.IsSet)
            extensionsModelProperty.ClearValue();
        return;
    }

    // The element's collection is the inner "Extensions" sub-property of the attached value.
    var extensionsModelItemCollection = GetExtensionsModelItemCollection(extensionsModelProperty, "Extensions");
    extensionsModelItemCollection.Clear();
    foreach (var componentExtension in extensionsArray)
    {
        if (componentExtension != null)
        {
            // The adjusted object is cast, not the original, because adjustment may return a
            // different object.
            var elementExtension = AdjustmentDesignUtilities.AdjustExtensionBeforeSave(componentExtension, false) as IElementExtension;
            if (elementExtension != null)
            {
                var setExtendedProperty = elementExtension as SetExtendedProperty;
                if (setExtendedProperty != null)
                    SaveSetExtendedProperty(extensionsModelItemCollection, setExtendedProperty,
                        null, false);
                else
                    extensionsModelItemCollection.Add(elementExtension);
            }
        }
    }
    // PROBLEM: This should not be normally needed, but the IsSet of an empty property would return false after this method.
    // Calling UpdateModel in ComponentExtensionListDependencyProperty.SaveValueInternal() should be better,
    // but might adversely impact other operations. Probably need to study it.
    if (!extensionsModelItemCollection.Any())
        extensionsModelProperty.ClearValue();
}

/// <summary>
/// Looks up the attached Live.ComponentBag on the item's Root, not on the item itself. The out
/// property is set even when its value is not a ComponentBag; the result is null for a null item, a
/// missing property or a value of another type.
/// </summary>
[CanBeNull]
public static BriviNex.BaseLib.Presentation.ComponentModel.ComponentBag GetRootComponentBag([CanBeNull] ModelItem modelItem,
    [CanBeNull] out ModelProperty componentBagProperty)
{
    var componentBagPropertyIdentifier = new PropertyIdentifier(
        typeof(BriviNex.BaseLib.Presentation.ComponentModel.Live), BriviNex.BaseLib.Presentation.ComponentModel.Live.ComponentBagProperty.Name);
    // ReSharper disable PossibleInvalidOperationException -- Null reference is checked: x == null ? null : x.GetValue();
    componentBagProperty = (modelItem == null ? null : modelItem.Root?.Properties?.Find(componentBagPropertyIdentifier));
    // ReSharper restore PossibleInvalidOperationException
    return componentBagProperty?.Value?.GetCurrentValue() as BriviNex.BaseLib.Presentation.ComponentModel.ComponentBag;
}

/// <summary>
/// Finds the "Extensions" property next to the given one, on the same parent. It is dropped when
/// its declared type is not Collection&lt;ComponentExtension&gt; or a subclass; a property with a
/// null declared type is kept.
/// </summary>
[CanBeNull]
public static ModelProperty GetExtensionsModelProperty([NotNull] this ModelProperty collectionModelProperty)
{
    // Check
    var extensionsModelProperty = collectionModelProperty.Parent?.Properties?.Find("Extensions");

    // Check
    if (extensionsModelProperty?.PropertyType != null &&
        !extensionsModelProperty.PropertyType.IsSameOrSubclassOf(typeof(System.Collections.ObjectModel.Collection<BriviNex.BaseLib.Presentation.ComponentModel.ComponentExtension>)))
        extensionsModelProperty = null;

    return extensionsModelProperty;
}

/// <summary>
/// Returns the bag's "Components" property, or null when the bag property or its value is missing.
/// </summary>
[CanBeNull]
public static ModelProperty GetRootComponentBagComponentsModelProperty([NotNull] ModelItem rootModelItem)
{
    ModelProperty componentBagProperty;
    GetRootComponentBag(rootModelItem, out componentBagProperty);
    // ReSharper disable PossibleInvalidOperationException -- Null reference is checked: x == null ? null : x.GetValue();
    return (componentBagProperty == null ? null : componentBagProperty.Value?.Properties?.Find("Components"));
    // ReSharper restore PossibleInvalidOperationException
}

/// <summary>
/// The result of ToReferenceInternal may be null and is passed on to the conversion as is.
/// </summary>
[CanBeNull]
public static object ToReference([NotNull] Type baseType, [NotNull] Type referenceType, [NotNull] object value)
{
    return PresentationAdjustmentUtilities.ConvertToObjectWithReferenceSite(baseType, ToReferenceInternal(referenceType, value));
}

/// <summary>
/// Compares EditorAttribute base type names with the assembly part cut off. The first attribute
/// based on PropertyValueEditor decides alone, and later attributes are ignored. Failing that, any
/// attribute based on UITypeEditor makes a new WpfUITypeEditor; otherwise the result is null.
/// </summary>
[CanBeNull]
public static PropertyValueEditor GetPropertyValueEditor([NotNull] IEnumerable<Attribute> attributes)
{
    var propertyValueEditorBaseTypeName = AllOrToComma(typeof(PropertyValueEditor).FullName);
    var uiTypeEditorBaseTypeName = AllOrToComma(typeof(System.Drawing.Design.UITypeEditor).FullName);
    System.ComponentModel.EditorAttribute pUiTypeEditorAttribute = null;
    foreach (var pAttribute in attributes)
    {
        // is the editor PropertyValueEditor?
        var pEditorAttribute = (pAttribute as System.ComponentModel.EditorAttribute);
        if (pEditorAttribute != null)
        {
            var editorBaseType = AllOrToComma(pEditorAttribute.EditorBaseTypeName);
            if (!String.IsNullOrEmpty(editorBaseType))
            {
                if (String.Equals(propertyValueEditorBaseTypeName, editorBaseType))
                {
                    // Use it.
                    if (pEditorAttribute.EditorTypeName != null)
                    {
                        // Type.GetType returns null for a name it cannot resolve; a name without
                        // an assembly is looked up only in the calling assembly and mscorlib.
                        var type = Type.GetType(pEditorAttribute.EditorTypeName);
                        if (type != null)
                        {
                            return (Activator.CreateInstance(type) as PropertyValueEditor);
                        }
                    }
                    // Ends the search even when the editor type is missing or does not resolve, so
                    // the UITypeEditor fallback is not tried.
                    return null;
                }
                else if (pUiTypeEditorAttribute == null && String.Equals(uiTypeEditorBaseTypeName, editorBaseType))
                    pUiTypeEditorAttribute = pEditorAttribute;
            }
        }
    }
    
    // Create own property value editor
    if (pUiTypeEditorAttribute != null)
    {
        // The matching attribute only marks that a UITypeEditor exists; it is not passed to the
        // new editor.
        return new WpfUITypeEditor();
    }

    return null;
}

/// <summary>
/// Saves ("Adds") the value, optionally setting the <paramref name="name"/> below it, and returns the created <see cref="ModelItem"/>.
/// </summary>
/// <param name="collection">The collection receiving the value.</param>
/// <param name="value">The value.</param>
/// <param name="name"></param>
/// <param name="presentationContext"></param>
/// <returns>The saved model item.</returns>
[CanBeNull]
public static ModelItem SaveValue([NotNull] this ModelItemCollection collection, [CanBeNull] object value,
    [CanBeNull] string name, [CanBeNull]IPresentationContext presentationContext)
{
    // Differs from the ModelProperty overload only in the save action: Add appends to the
    // collection, while SetValue replaces.
    return AdjustmentDesignUtilities.AdjustAndSaveValue((o => collection.Add(o)), value, name, presentationContext);
}

[CanBeNull]
public static ModelItem SaveValue([NotNull] ModelProperty modelProperty, [CanBeNull] object value,
    [CanBeNull] string name, [CanBeNull] IPresentationContext presentationContext)
{
    // SetValue replaces any earlier value of the property.
    return AdjustmentDesignUtilities.AdjustAndSaveValue((o => modelProperty.SetValue(o)), value, name,
        presentationContext);
}

/// <summary>
/// Merges attributes into the list and skips nulls. It also skips any attribute whose TypeId equals
/// that of an attribute already in the list, and any EditorAttribute whose base type name matches
/// an EditorAttribute already there. Attributes already present win, and since added items join the
/// list, the first of two duplicates being added wins.
/// </summary>
private static void AddAttributes([NotNull] this List<Attribute> attributes,
    [NotNull] IEnumerable<Attribute> attributesToAdd)
{
    foreach (var attributeToAdd in attributesToAdd)
    {
        if (attributeToAdd != null)
        {
            var editor = (attributeToAdd as System.ComponentModel.EditorAttribute);
            var found = false;
            foreach (var attribute in attributes)
            {
                if (attribute != null)
                {
                    if (attribute.TypeId == attributeToAdd.TypeId)
                    {
                        found = true;
                        break;
                    }
                    if (editor != null)
                    {
                        var anotherEditor = (attribute as System.ComponentModel.EditorAttribute);
                        if (anotherEditor != null && String.Equals(editor.EditorBaseTypeName, anotherEditor.EditorBaseTypeName))
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            if (!found)
                attributes.Add(attributeToAdd);
        }
    }
}

/// <summary>
/// Cuts an assembly-qualified name down to its type part, for example "A.B, Asm" becomes "A.B";
/// text without a comma comes back whole and null stays null.
/// </summary>
[CanBeNull]
private static string AllOrToComma([CanBeNull] string value)
{
    if (value == null)
        return null;
    var indexOf = value.IndexOf(',');
    return (indexOf < 0 ? value : value.Substring(0, indexOf));
}

/// <summary>
/// Tries constructors of referenceType in a fixed order: (INamedReference) only when the value is
/// one, then (string, object), then the value's runtime type, then (string), then (object). The
/// first one found is used, and null is returned if none is found. A missing object name becomes an
/// empty string.
/// </summary>
[CanBeNull]
private static object ToReferenceInternal([NotNull] Type referenceType, [NotNull] object value)
{
    var namedReference = value as INamedReference;
    if (namedReference != null)
    {
        var namedReferenceConstructor = referenceType.GetConstructor(new[] { typeof(INamedReference) });
        if (namedReferenceConstructor != null)
            return namedReferenceConstructor.Invoke(new object[] { namedReference });
    }
    // NOTE: Constructor( (string), object )
    var nameAndValueConstructor = referenceType.GetConstructor(new[] { typeof(string), typeof(object) });
    if (nameAndValueConstructor != null)
    {
        if (namedReference != null)
            return nameAndValueConstructor.Invoke(new[] { namedReference.GetReferenceName(), namedReference.GetCurrentReference() });
        return nameAndValueConstructor.Invoke(new[] { (PresentationComponentModelUtilities.GetObjectName(value) ?? ""), value });
    }
    // NOTE: Constructor( value type )
    var valueTypeConstructor = referenceType.GetConstructor(new[] { value.GetType() });
    if (valueTypeConstructor != null)
    {
        return valueTypeConstructor.Invoke(new object[] { value });
    }
    // NOTE: Constructor( (string) )
    var nameConstructor = referenceType.GetConstructor(new[] { typeof(string) });
    if (nameConstructor != null)
    {
        return nameConstructor.Invoke(new object[] { (PresentationComponentModelUtilities.GetObjectName(value) ?? "") });
    }
    // NOTE: Constructor( object )
    var objectConstructor = referenceType.GetConstructor(new[] { typeof(object) });
    if (objectConstructor != null)
    {
        return objectConstructor.Invoke(new[] { value });
    }
    return null;
}

/// <summary>
/// Looks among the public methods of ComponentType for the first "Get"+Name method whose only
/// parameter accepts extendeeType. For example, for property Foo it looks for GetFoo(x). The first
/// such method decides, and it is returned only if its return type is exactly PropertyType.
/// </summary>
[CanBeNull]
private static System.Reflection.MethodInfo GetExtendedPropertyGetter([NotNull] System.ComponentModel.PropertyDescriptor propertyDescriptor,
    [NotNull] Type extendeeType)
{
    // ReSharper disable ConditionIsAlwaysTrueOrFalse -- Don't know why R# incorrectly thinks so.
    if (propertyDescriptor.ComponentType?.GetMethods() is System.Reflection.MethodInfo[] foundMethods)
    {
        // NOTE: This does not take into account the case where the base method was hidden by the overriden one so that the name would clash.
        // That's OK, for now.

        System.Reflection.MethodInfo foundMethod = null;
        var methodName = "Get" + propertyDescriptor.Name;
        foreach (var methodInfo in foundMethods)
        {
            if (methodInfo != null)
            {
                if (String.Equals(methodInfo.Name, methodName))
                {
                    if (methodInfo.GetMethodParameterCount() == 1)
                    {
                        var parameterType = methodInfo.GetParameterType(0);
                        if (parameterType != null && parameterType.IsAssignableFrom(extendeeType))
                        {
                            foundMethod = methodInfo;
                            break;
                        }
                    }
                }
            }
        }

        // Exact type equality is required here, not assignability.
        if (foundMethod != null && foundMethod.ReturnType == propertyDescriptor.PropertyType)
            return foundMethod;
        return null;
    }
    // ReSharper restore ConditionIsAlwaysTrueOrFalse
    return null;
}

/// <summary>
/// Looks for the first "Set"+Name method with two parameters: the first must accept extendeeType
/// and the second must accept PropertyType. Unlike the getter, the return type is not checked.
/// </summary>
[CanBeNull]
private static System.Reflection.MethodInfo GetExtendedPropertySetter([NotNull] System.ComponentModel.PropertyDescriptor propertyDescriptor,
    [NotNull] Type extendeeType)
{
    // ReSharper disable ConditionIsAlwaysTrueOrFalse -- Don't know why R# incorrectly thinks so.
    if (propertyDescriptor.ComponentType?.GetMethods() is System.Reflection.MethodInfo[] foundMethods)
    {
        // Without a property type the value parameter cannot be checked, so no setter is returned.
        if (propertyDescriptor.PropertyType == null)
            return null;

        // NOTE: This does not take into account the case where the base method was hidden by the overriden one so that the name would clash.
        // That's OK, for now.

        System.Reflection.MethodInfo foundMethod = null;
        var methodName = "Set" + propertyDescriptor.Name;
        foreach (var methodInfo in foundMethods)
        {
            if (methodInfo != null)
            {
                if (String.Equals(methodInfo.Name, methodName))
                {
                    if (methodInfo.GetMethodParameterCount() == 2)
                    {
                        var parameterType = methodInfo.GetParameterType(0);
                        if (parameterType != null && parameterType.IsAssignableFrom(extendeeType))
                        {
                            var valueParameterType = methodInfo.GetParameterType(1);
                            if (valueParameterType != null && valueParameterType.IsAssignableFrom(propertyDescriptor.PropertyType))
                            {
                                foundMethod = methodInfo;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return foundMethod;
    }
    // ReSharper restore ConditionIsAlwaysTrueOrFalse
    return null;
}

}

}
