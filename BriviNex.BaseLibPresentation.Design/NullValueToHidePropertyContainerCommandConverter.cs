using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design
{

/// <summary>
/// Value converter that converts null references to visibility command to set, otherwise visibility command to hide.
/// </summary>
internal class NullValueToHidePropertyContainerCommandConverter: IValueConverter
{

/// <summary>
/// Converts a value.
/// </summary>
/// <param name="value">Object reference.</param>
/// <param name="targetType">Target type.</param>
/// <param name="parameter">Conversion parameter.</param>
/// <param name="culture">Culture.</param>
/// <returns>Requested visibility command.</returns>
public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
// A null value yields the command that shows the container, and any non-null value yields the
// command that hides it.
return (value == null) ?
WpfPropertiesWindowCommands.SetVisible :
WpfPropertiesWindowCommands.SetHidden;
}

/// <summary>
/// Converts a value back. Not supported.
/// </summary>
/// <param name="value">Object reference.</param>
/// <param name="targetType">Target type.</param>
/// <param name="parameter">Conversion parameter.</param>
/// <param name="culture">Culture.</param>
/// <returns><see cref="Binding.DoNothing" />.</returns>
public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
{
return Binding.DoNothing;
}

}

}
