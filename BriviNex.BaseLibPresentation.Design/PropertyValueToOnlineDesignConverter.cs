/*
 * Reports whether the binding extender behind a property value is online in the live-binding
 * design state, and wires a check box to switch it. Convert expects the PropertyValue first and
 * the editor element second. On the first pass over a check box it stores the extender name, the
 * root model item and the selected item in the Tag, then subscribes to Checked, Unchecked and
 * OnlineChanged. The two handlers read that Tag back and call SetOnline only when the state really
 * differs.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using JetBrains.Annotations;

using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.LiveBinding;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design
{
[Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff")]
internal class PropertyValueToOnlineDesignConverter : IMultiValueConverter
{
    [CanBeNull]
    public object Convert([CanBeNull] object[] values, [CanBeNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        try
        {
            // A null or short array yields false, but a first value that isn't a PropertyValue
            // yields null.
            if (values == null)
                return false;
            if (values.Length < 2)
                return false;
            var propertyValue = values[0] as PropertyValue;
            if (propertyValue == null)
                return null;
            // Root of the designer's primary selection; the next check requires its live object to
            // be a FrameworkElement.
            var parentModelItem = propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>(
                )?.PrimarySelection?.Root;
            if (!(parentModelItem?.GetCurrentValue() is FrameworkElement))
                return false;
            var bindingExtender = WpfDesignUtilities.FindInstance(propertyValue) as BindingExtender;
            // The name of the owning BindingExtender keys the online state; without a name the
            // result is false.
            var extenderName = PresentationComponentModelUtilities.GetObjectName(bindingExtender);
            if (extenderName == null)
                return false;

            var element = values[1];
            var checkBox = element as CheckBox;
            if (checkBox != null)
            {
                // The Tag doubles as a marker: once it is set, later conversions for the same
                // check box skip this block, so the handlers are attached only once.
                if (checkBox.Tag == null)
                {
                    checkBox.IsChecked = LiveBindingDesignInstances.Current.IsOnline(extenderName);
                    // Tag layout: the key is the extender name, and the value pairs the selection
                    // root with the primary selection; both handlers unpack exactly this shape.
                    checkBox.Tag =
                        new KeyValuePair<string, KeyValuePair<ModelItem, ModelItem>>(extenderName,
                            new KeyValuePair<ModelItem, ModelItem>(parentModelItem,
                                propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>()?.PrimarySelection));
                    checkBox.Checked += CheckBox_Checked;
                    checkBox.Unchecked += CheckBox_Unchecked;
                    EventHandler<EventArgs> onlineChangedHandler =
                        delegate
                        {
                            checkBox.IsChecked = LiveBindingDesignInstances.Current.IsOnline(extenderName);
                        };
                    // Keeps IsChecked following online changes made elsewhere until the check box
                    // unloads.
                    LiveBindingDesignInstances.Current.OnlineChanged += onlineChangedHandler;
                    checkBox.Unloaded += delegate
                    {
                        LiveBindingDesignInstances.Current.OnlineChanged -= onlineChangedHandler;
                    };
                    // Loaded again, it follows the online state again.
                    checkBox.Loaded += delegate
                    {
                        // Removing first stops a Loaded without a preceding Unloaded from
                        // subscribing twice; the direct call then picks up changes missed while
                        // unloaded.
                        LiveBindingDesignInstances.Current.OnlineChanged -= onlineChangedHandler;
                        LiveBindingDesignInstances.Current.OnlineChanged += onlineChangedHandler;
                        onlineChangedHandler(checkBox, EventArgs.Empty);
                    };
                }
            }

            return LiveBindingDesignInstances.Current.IsOnline(extenderName);

        }
        catch
        {
            // Any exception is swallowed and the converter answers false.
            ;
        }
        return false;
    }
    

    [CanBeNull]
    public object[] ConvertBack([CanBeNull] object value, [CanBeNull] Type[] targetTypes, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
    {
        // State changes go through the check-box handlers, not through ConvertBack.
        return DoNothingMultiValueConverter.DoNothing(targetTypes);
    }

    private void CheckBox_Unchecked([NotNull] object sender, [NotNull] RoutedEventArgs e)
    {
        try
        {
            object tag = (sender as CheckBox)?.Tag;
            if (tag is KeyValuePair<string, KeyValuePair<ModelItem, ModelItem>>)
            {
                var entry = (KeyValuePair<string, KeyValuePair<ModelItem, ModelItem>>)tag;
                KeyValuePair<ModelItem, ModelItem> value = entry.Value;
                ModelItem rootModelItem = value.Key;
                ModelItem selection = value.Value;
                // Switches off only when currently online, so the IsChecked update made by the
                // OnlineChanged handler does not call SetOnline again.
                if (rootModelItem != null && entry.Key != null && LiveBindingDesignInstances.Current.IsOnline(entry.Key))
                    LiveBindingDesignInstances.Current.SetOnline(rootModelItem, false, entry.Key, selection);
            }
        }
        catch (Exception exception)
        {
            // On failure the exception goes to debug output and the component-model design state
            // is reset.
            Debug.WriteLine(exception.ToString());
            ComponentModelDesignInstances.Current.ResetWithoutException();
        }
    }

    private void CheckBox_Checked([NotNull] object sender, [NotNull] RoutedEventArgs e)
    {
        try
        {
            var tag = (sender as CheckBox)?.Tag;
            if (tag is KeyValuePair<string, KeyValuePair<ModelItem, ModelItem>>)
            {
                var entry = (KeyValuePair<string, KeyValuePair<ModelItem, ModelItem>>)tag;
                KeyValuePair<ModelItem, ModelItem> value = entry.Value;
                ModelItem rootModelItem = value.Key;
                ModelItem selection = value.Value;
                // Mirror of the unchecked case: turns the extender online only if it isn't online
                // already.
                if (rootModelItem != null && entry.Key != null && !LiveBindingDesignInstances.Current.IsOnline(entry.Key))
                    LiveBindingDesignInstances.Current.SetOnline(rootModelItem, true, entry.Key, selection);
            }
        }
        catch (Exception exception)
        {
            Debug.WriteLine(exception.ToString());
            ComponentModelDesignInstances.Current.ResetWithoutException();
        }
    }

}

}
