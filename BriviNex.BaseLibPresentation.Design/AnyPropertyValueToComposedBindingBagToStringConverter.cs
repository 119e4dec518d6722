/*
 * Turns a property value shown in the WPF designer's property grid into a binding bag, which the
 * base converter then renders as text. It walks from the property's editing context to the root of
 * the primary selection, finds the BindingExtender instance behind the property, asks the shared
 * design-instance service to prepare that extender for the root item, and copies the prepared
 * extender's composed bindings into a new bag. Any missing link in that chain yields null.
 */
using System;
using System.Linq;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using JetBrains.Annotations;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.LiveBinding;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
    internal class AnyPropertyValueToComposedBindingBagToStringConverter : PropertyValueToBindingBagToStringConverter
    {
        protected override BindingBag PropertyValueToBindingBag([CanBeNull] PropertyValue propertyValue)
        {
            var modelItem = propertyValue?.ParentProperty?.Context?.Items?.GetValue<Selection>()?.PrimarySelection?.Root;
            if (modelItem?.GetCurrentValue() == null)
                return null;

            // Find the instance of the BindingExtender
            var bindingExtender = WpfDesignUtilities.FindInstance(propertyValue) as BindingExtender;
            if (bindingExtender == null)
                return null;

            try
            {
                // Prepare the agent for the specified model item
                var preparedBindingExtender = ComponentModelDesignInstances.Current.PrepareForObject(modelItem, bindingExtender) as BindingExtender;
                if (preparedBindingExtender == null)
                    return null;
                // ToArray takes a copy of the bindings before the finally block resets the design
                // instances.
                return new BindingBag(preparedBindingExtender.ComposedBindingBag.Bindings.ToArray());
            }
            finally
            {
                // Runs on every path out of the try, including the null return and exceptions, so
                // a reset always follows the prepare call.
                ComponentModelDesignInstances.Current.ResetWithoutException();
            }
        }
    }
}
