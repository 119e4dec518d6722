/*
 * Finds a BindingCollection or a BindingBag in a property value or in the bound object itself,
 * unwrapping an IValueSource on either one. It returns the find as a BindingBag when that is the
 * target type, and otherwise as its string. A collection takes precedence over a bag, and
 * ToBindingBag turns it into a bag for the BindingBag target. Anything else, or an exception,
 * yields null, and converting back also gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Converts a <see cref="PropertyValue" /> to a <see cref="BindingBag" /> or its string representation.
/// </summary>
[BaseLib.Testing.Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyValueToBindingBagToStringConverter: IValueConverter
{
public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
try
{
    var propertyValue = value as PropertyValue;

    // May be a ValueSource
    object underlyingValue = propertyValue?.Value;
    var valueSource = underlyingValue as IValueSource;
    if (valueSource != null)
        underlyingValue = valueSource.Value;

    // May be a ValueSource
    var treeNodeValue = value;
    valueSource = value as IValueSource;
    if (valueSource != null)
        treeNodeValue = valueSource.Value;

    // In both lookups the property's unwrapped value is checked before the bound object.
    var underlyingBindingCollection = (underlyingValue as BindingCollection) ?? (treeNodeValue as BindingCollection);
    if (underlyingBindingCollection != null)
    {
        if (targetType == typeof(BindingBag))
            return underlyingBindingCollection.ToBindingBag();
        return underlyingBindingCollection.ToString();
    }

    var underlyingBagValue = PropertyValueToBindingBag(propertyValue) ?? (underlyingValue as BindingBag) ?? (treeNodeValue as BindingBag);
    if (underlyingBagValue != null)
    {
        if (targetType == typeof(BindingBag))
            return underlyingBagValue;
        return underlyingBagValue.ToString();
    }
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
/// A virtual hook that derived converters can override to find the bag elsewhere; its result is
/// tried before the unwrapped values.
/// </summary>
[CanBeNull]
protected virtual BindingBag PropertyValueToBindingBag([CanBeNull] PropertyValue propertyValue)
{
return propertyValue?.Value as BindingBag;
}

}

}
