/*
 * Specializes the generic string-with-paint-value property converter for BindingBag values and
 * adds no members of its own.
 */
using JetBrains.Annotations;
using BriviNex.BaseLib.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class BindingBagPropertyValueToStringValueWithPaintValueSupportConverter : PropertyValueToStringValueWithPaintValueSupportConverter<BindingBag>
    {
    }
}
