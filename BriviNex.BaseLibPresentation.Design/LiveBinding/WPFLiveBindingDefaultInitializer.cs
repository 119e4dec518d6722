/*
 * Runs when the live-binding control is placed in the designer. The new item is removed from its
 * parent at once, the root is selected, and the component-bag editor for that selection is queued
 * on the root view's dispatcher.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows;

using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;

// ReSharper disable ExpressionIsAlwaysNull

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class WPFLiveBindingDefaultInitializer : DefaultInitializer
    {
        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public override void InitializeDefaults(ModelItem item, EditingContext context)
        {
            var parent = item?.Parent;
            if (parent == null)
                return;

            // The removal is wrapped in one named edit scope that Complete commits; an item
            // without a parent is left alone.
            using (var scope = parent.BeginEdit(Resource1.WPFLiveBindingDefaultInitializer_EditingScope_RemoveWPFLiveBindingControlText))
            {
                parent.Content?.Collection?.Remove(item);
                scope?.Complete();
            }

            var root = item.Root;
            // Throws if the root's value is not a FrameworkElement, by which point the item is
            // already removed.
            var view = root?.GetCurrentValue() as FrameworkElement;
            if (view == null)
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);

            SelectionOperations.SelectOnly(context, root);
            var selection = context?.Items?.GetValue<Selection>();

            // BeginInvoke defers the editor until initialization returns; the selection was read
            // after SelectOnly, so it holds the root.
            view.Dispatcher?.BeginInvoke(new Action(() =>
            {
                BindingContextMenuProvider.EditLiveComponentBag_Execute2(null, selection);
            }));
        }
    }
}
