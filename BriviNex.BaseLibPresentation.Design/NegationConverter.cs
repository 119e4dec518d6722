using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Contains a binding for simpler handling of radio boxes, using a Boolean value.
/// </summary>
/// <remarks>
/// <para>One serious limitation with this converter is the fact that it doesn't work properly with two-way binding.
/// Even with a nullable type as a source of the boolean value. Here's the situation.
/// In the following C# code, the first set part (the XAML setter would do that) is not reflected back. Also the first
/// get (CheckedFirstValue) is not reflected in the XAML (if the source is converted according to the proper way).
/// 
/// bool? _checkedSecondValue = true;
/// private bool? CheckedSecondValue { get { return _checkedSecondValue; } set { _checkedSecondValue = value; } }
/// private bool CheckedFirstValue {
///   get { return !CheckedSecondValue.Value; }
///   set { CheckedSecondValue = !value; }
/// }
/// 
/// The only thing that works is to convert the value to string.
/// </para>
/// </remarks>
internal class NegationConverter: IValueConverter
{

/// <summary>
/// The same negation is used in both directions, so a two-way bound value keeps its meaning when it
/// is written back.
/// </summary>
public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Negation(value, targetType);
}

public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Negation(value, targetType);
}

[CanBeNull]
private static object Negation([CanBeNull] object value, [CanBeNull] Type targetType)
{
// For a bool? target, a boxed bool unboxes directly to bool?, so the result is its inverse.
if ((targetType == typeof(bool?)) && (value is bool))
    return !((bool?) value).Value;
if ((targetType == typeof(bool)) && (value is bool))
{
    var boolValue = (bool) value;
    return !boolValue;
}
// A null value, a non-bool value or a target other than bool or bool? gives Binding.DoNothing,
// which leaves the target unchanged.
return Binding.DoNothing;
}

}
}
