using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{
/// <summary>
/// Value converter that converts the NewItemType attribute on a PropertyValue to an enumerable of type object.
/// </summary>
[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyValueToNewItemTypesConverter: IValueConverter
{

/// <summary>
/// Lists the types a collection property may add, taken from NewItemTypesAttribute; returns null
/// when there is no such attribute.
/// </summary>
public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
try
{
    // if we got an attributes values from PE, use it. otherwise fallback to the property type
    // collection editor gets its new item type values from NewItemTypesAttribute which is defined on PropertyInfo
    var propertyValue = value as PropertyValue;
    var propertyName = propertyValue?.ParentProperty?.Identifier.Name;
    if (string.IsNullOrEmpty(propertyName))
        return null;

    // Attributes reported by the designer are used first; reflection on the declaring type is the
    // fallback only when the designer gives none.
    var attributes = WpfVSxxxxDesignUtilities.GetAttributesPropertyValue(propertyValue.ParentProperty);
    if (attributes != null)
    {
        var types = GetNewItemTypes(attributes.OfType<NewItemTypesAttribute>());
        if (types == null)
            return null;
        return new List<object>(types);
    }

    if (propertyValue.ParentProperty.Identifier.DeclaringType == null)
        return null;

    // The property is looked up by name only, so an ambiguous overload throws and ends up as null
    // through the catch.
    var property = propertyValue.ParentProperty.Identifier.DeclaringType.GetProperty(propertyName);
    var newItemTypes =
        (property != null) ? GetNewItemTypes(property.GetCustomAttributes(typeof(NewItemTypesAttribute), true).OfType<NewItemTypesAttribute>()) : null;
    if (newItemTypes == null)
        return null;
    return new List<object>(newItemTypes);
}
catch
{
    // Do nothing
}
return null;
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return null;
}

/// <summary>
/// Returns null when there are no attributes and an empty array when attributes exist but list no
/// types, so callers can tell the two cases apart.
/// </summary>
[CanBeNull]
private static Type[] GetNewItemTypes([CanBeNull] IEnumerable<NewItemTypesAttribute> attributes)
{
bool attributeExists = false;
var tempTypes = new List<Type>();
if (attributes != null)
    foreach (var attribute in attributes)
    {
        attributeExists = true;
        if (attribute.Types != null)
            tempTypes.AddRange(attribute.Types);
    }
if (!attributeExists)
    return null;
return tempTypes.ToArray();
}

}
}
