/*
 * Produces the extended properties attached to the object that owns a property value, as property
 * values that a grid can display. The owner is the instance that WpfDesignUtilities.FindInstance
 * finds when it is an IComponent, and otherwise the UIElement parent found in the model. Its
 * extended properties, sorted by descriptor display name, are filtered to those with a descriptor
 * and a named provider. Each one is then wrapped through two ExtendedModelProperty steps into an
 * ExtendedPropertyValue. A missing value, a missing owner or an exception gives null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Converts a <see cref="PropertyValue" /> to an enumeration of <see cref="ExtendedPropertyValue" />.
/// </summary>
[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
public class PropertyValueToExtendedPropertyValueConverter: IValueConverter
{

public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
try
{
    var propertyValue = value as PropertyValue;
    if (propertyValue == null)
        return null;

    // First, build an association chain through XAML
    // We first check the "Instance", because that is what sometimes is wrong in new Designer!
    ModelItem descendantObject;
    ModelItem instanceModelItem;
    // FindInstance reports the model item through instanceModelItem, while its return value is the
    // object that is tested for IComponent.
    if (WpfDesignUtilities.FindInstance(propertyValue, out instanceModelItem) is IComponent)
        descendantObject = instanceModelItem;
    else
    {
        // Retrieve a reference to a visual parent in XAML where we can recover DependencyProperties
        ModelItem parentItem, rootItem;
        propertyValue.GetParentObject<UIElement>(false, out descendantObject, out parentItem, out rootItem);
    }
    if (descendantObject == null)
        return null;

    // Then search that association chain and apply a strongly-typed action
    var descendantExtensions = ComponentModelDesignInstances.Current.GetExtendedProperties(descendantObject).OrderBy(
        extendedProperty => (extendedProperty as SetExtendedProperty)?.PropertyDescriptor?.DisplayName);
    var resultCollection = new ObservableCollection<PropertyValue>();
    foreach (var extendedProperty in descendantExtensions)
    {
        var setExtendedProperty = extendedProperty as SetExtendedProperty;
        if ((setExtendedProperty?.PropertyDescriptor != null)
            && !String.IsNullOrEmpty(PresentationComponentModelUtilities.GetObjectName(setExtendedProperty.Provider)))
        {
            var extendedModelProperty = new ExtendedModelProperty(descendantObject, setExtendedProperty.PropertyDescriptor);
            // SetInitialValue on the owner-side property yields the model item that holds the
            // value, and a null result skips the entry. A second property on that item is seeded
            // with the extended property's value and wrapped for display.
            var modelItem = extendedModelProperty.SetInitialValue(setExtendedProperty);
            if (modelItem != null)
            {
                var valueModelProperty = new ExtendedModelProperty(modelItem, setExtendedProperty.PropertyDescriptor);
                valueModelProperty.SetInitialValue(setExtendedProperty.Value);
                var extendedPropertyValue = new ExtendedPropertyValue(new ExtendedPropertyEntry(valueModelProperty));
                resultCollection.Add(extendedPropertyValue);
            }
        }
    }
    // An owner with no qualifying extended properties yields an empty collection, not null.
    return resultCollection;
}
catch
{
    // Do nothing
}
return null;
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

}

}
