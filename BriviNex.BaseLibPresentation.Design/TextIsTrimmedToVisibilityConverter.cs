/*
 * Shows an element only when its content is cut off in the properties window. Convert returns
 * Visible when the element is not wholly visible, and Collapsed otherwise, including for
 * non-elements and on errors. The check measures the element, then walks up its visual parents,
 * comparing widths and summing horizontal offsets.
 */
#pragma warning disable 1591

using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{

internal class TextIsTrimmedToVisibilityConverter : IValueConverter
{
    public object Convert(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        try
        {
            var element = value as FrameworkElement;
            if (element != null)
            {
                if (!ElementIsWholeVisibleInPropertiesWindow(element))
                    return Visibility.Visible;
            }
        }
        catch (Exception exception)
        {
            Debug.WriteLine(exception.ToString());
        }
        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, [CanBeNull] Type targetType, object parameter, [CanBeNull] CultureInfo culture)
    {
        return Binding.DoNothing;
    }

    private static bool ElementIsWholeVisibleInPropertiesWindow([NotNull] FrameworkElement element)
    {
        // First, test whether the element is wider than its desired size
        if (element is TextBlock)
        {
            // The width desired under the last layout constraint; remeasuring with infinite space
            // gives the unconstrained width, so a larger result means the text was trimmed.
            double actualWidth = element.DesiredSize.Width;
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (actualWidth < element.DesiredSize.Width)
                return false;
        }
        element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        // For a ComboBox a vertical scroll bar's width is deducted from the width available to its
        // content.
        double scrollBarWidth = (element is ComboBox) ? SystemParameters.VerticalScrollBarWidth : 0;
        if (element.ActualWidth - scrollBarWidth < element.DesiredSize.Width)
            return false;
        // Second, find the visible area which is exported to us from WPF via Visual offset (binding in .XAML file won't give us visible area for ScrollChildViewers)
        FrameworkElement visual = element;
        double visibleAreaWidth = 0;
        double currentOffset = 0;
        bool first = true;
        while (visual != null)
        {
            if (first)
            {
                // The starting element's width sets the visible width, and any ancestor narrower
                // than that counts as clipping.
                visibleAreaWidth = visual.ActualWidth;
                first = false;
            }
            else if (visual.ActualWidth < visibleAreaWidth)
            {
                // We have to use ActualWidth, not RenderSize; otherwise border and content control failed the test.
                return false;
            }
            // VisualOffset and VisualParent are non-public and read by reflection; a missing
            // offset counts as zero, and a missing or non-FrameworkElement parent ends the walk.
            Vector offset = (Vector?)visual.GetType().GetProperty("VisualOffset", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(visual) ?? new Vector();

            currentOffset += offset.X;
            // A negative running offset means the element is shifted left past an ancestor's edge;
            // offsets of +10 and then -15, for example, sum to -5 and fail.
            if (currentOffset < 0)
                return false;
            visibleAreaWidth += offset.X;
            visual = visual.GetType().GetProperty("VisualParent", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(visual) as FrameworkElement;
        }
        return true;
    }

}

}
