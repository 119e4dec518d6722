/*
 * Two-way converter for reference-type properties edited in a combo box, where a referenced
 * component may be held as a named reference. Convert expects the source value, the PropertyValue,
 * the standard values and the ComboBox, in that order. It resolves a named reference in the
 * designer root's name scope, writes a changed value onto the live instance, and adds the value to
 * the combo box items when it is absent. As a markup extension it returns itself.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

using JetBrains.Annotations;

using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Services;

using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{

[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class TwoWayNamedReferenceMultiValueConverter : MarkupExtension, IMultiValueConverter
{
    [CanBeNull]
    public object Convert([CanBeNull] object[] values, [CanBeNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        try
        {
            if (values == null)
                return null;
            // Indexes 0 to 3 are read without a length check; with fewer than four values the
            // exception is caught and the result is null.
            var sourceValue = values[0];
            var propertyValue = values[1] as PropertyValue;
            var collection = values[2] as IEnumerable;
            var editor = values[3] as ComboBox;
            object instance = WpfDesignUtilities.FindInstance(propertyValue);
            PropertyEntry property = propertyValue?.ParentProperty;
            // Only a component whose site is an INamedReference goes through name resolution.
            var sourceNamedReference = ((sourceValue as IComponent)?.Site) as INamedReference;
            if (sourceNamedReference != null)
            {
                bool referenceResolved = false;
                ModelService modelService = property?.Context?.Services?.GetService<ModelService>();
                if (modelService?.Root != null)
                {
                    var rootObjectProvider = new RootObjectProvider(modelService.Root.GetCurrentValue());
                    var presentationContext = new PresentationContext
                    {
                        IsValid = true,
                        RootObjectProvider = rootObjectProvider,
                    };
                    var presentationContextProvider = new PresentationContextProvider()
                    {
                        PresentationContext = presentationContext,
                    };
                    // Looks the reference name up in the name scope of the model root's live
                    // object.
                    var objectToCompareWith = NameScopeHelper.FindObject(sourceNamedReference.GetReferenceName(),
                        presentationContextProvider, false);
                    if (objectToCompareWith != null)
                    {
                        // The object is still alive
                        sourceValue = objectToCompareWith;
                        referenceResolved = true;
                    }
                }
                if (!referenceResolved)
                {
                    // An unresolved name returns a new NamedReference carrying just the name,
                    // skipping the write-back and the combo box update.
                    return new NamedReference(sourceNamedReference.GetReferenceName());
                }
            }
            if (instance != null && property != null && property.PropertyName != null)
            {
                PropertyInfo propertyInfo = instance.GetType().GetPropertyOnNearestLevel(property.PropertyName);
                if (propertyInfo != null)
                {
                    object oldValue = propertyInfo.GetValue(instance);
                    // Writes back only on change: a non-null value is set only when it is an
                    // INamedReference, converted to the property's type, while null clears the
                    // property.
                    if (!Equals(oldValue, sourceValue))
                    {
                        if (sourceValue != null)
                        {
                            if (sourceValue is INamedReference)
                            {
                                propertyInfo.SetValue(instance, PresentationAdjustmentUtilities.ConvertValueToReferenceType(propertyInfo.PropertyType, sourceValue));
                            }
                        }
                        else
                        {
                            propertyInfo.SetValue(instance, null);
                        }
                    }
                }
            }
            if (sourceValue == null)
                return null;
            // A Type passed as parameter sets the reference type to convert to; otherwise object
            // is used.
            object returnValue = PresentationAdjustmentUtilities.ConvertValueToReferenceType(parameter as Type ?? typeof(object), sourceValue);

            if (editor != null)
            {
                // Adds the current value to the items when it is not among the standard values, so
                // the combo box can still show it.
                editor.ItemsSource = ExtendStandardValues(collection, returnValue);
            }
            return returnValue;
        }
        catch (Exception exception)
        {
            Debug.WriteLine(exception.ToString());

        }
        return null;
    }

    [CanBeNull]
    public object[] ConvertBack([CanBeNull] object value, [CanBeNull] Type[] targetTypes, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        object convertedValue = null;
        if (value != null)
        {
            // The same conversion as in Convert, applied to the chosen item; null stays null.
            convertedValue = PresentationAdjustmentUtilities.ConvertValueToReferenceType(parameter as Type ?? typeof(object), value);
        }
        // Only the first binding, the source value, is updated; the other three get DoNothing.
        return new[]
        {
            convertedValue,
            Binding.DoNothing,
            Binding.DoNothing,
            Binding.DoNothing
        };
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // Returning itself lets XAML use the converter inline, without a resource entry.
        return this;
    }

    [CanBeNull]
    private static IEnumerable ExtendStandardValues([CanBeNull] IEnumerable standardValues, [CanBeNull] object value)
    {
        // A null value leaves the list as it is, even if that list is null.
        if (value == null)
            return standardValues;
        var collection = new Collection<object>();
        bool valueFound = false;
        if (standardValues != null)
        {
            // Copies every item in order; items A and B with value C give A, B, C, while value B
            // gives just A, B.
            foreach (object item in standardValues)
            {
                collection.Add(item);
                if (!valueFound)
                {
                    valueFound = Equals(item, value);
                }
            }
        }
        if (!valueFound)
        {
            collection.Add(value);
        }
        return collection;
    }
}

}
