/*
 * Rebuilds the designer's Live Binding context menu on each item status update, from the point
 * binder and binding extender names found for the primary selection, and runs the action the user
 * picks. Each per-name action handler goes through Run, which resolves the selected element and
 * the action's object name and shows any exception in a box. The editing paths prepare the
 * extender for the root and open a binding bag dialog. When the user confirms, they add the UI
 * service and save the bindings to XAML. They reset the design instances in a finally block,
 * whether the edit was saved, cancelled or failed. The context of the last update is kept for
 * actions whose event carries no selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    /// <summary>
    /// The "Live Binding" context menu of an element in the designer: bind it to a point through a
    /// point binder, edit or remove its bindings or all the bindings of an extender, switch an
    /// extender online in the designer, and edit the window's live component bag. Where there is
    /// one binder or extender only, its actions are not put in a submenu.
    /// </summary>
    internal class BindingContextMenuProvider : PrimarySelectionContextMenuProvider, IDisposable
    {
        /// <summary>
        /// The top-level group: single-name actions, the multi-name submenus and the component bag
        /// action all go into it.
        /// </summary>
        [NotNull] private readonly MenuGroup _liveBindingGroup = new MenuGroup("LiveBinding", Resource1.BindingContextMenuProvider_LiveBindingMenuGroup_DisplayNameText);
        /// <summary>
        /// Set by each Update; Selection falls back to it when an action's event brings no
        /// selection of its own.
        /// </summary>
        [CanBeNull] private EditingContext _context;

        public BindingContextMenuProvider()
        {
            Items.Add(_liveBindingGroup);
            // Each item status update rebuilds the menu from the editing context that the update
            // carries.
            UpdateItemStatus += (sender, e) => Update(e.Context);
        }

        /// <summary>
        /// Makes the menu for the primary selection of the context.
        /// </summary>
        public void Update([CanBeNull] EditingContext context)
        {
            _context = context;
            // The items are cleared before the selection is checked, so with no context or no
            // primary selection the group is left empty.
            ClearItems();
            ModelItem modelItem = context?.Items.GetValue<Selection>().PrimarySelection;
            if (modelItem == null)
                return;
            LiveBindingDesignUtilities.GetPointBinderAndBindingExtenderNames(modelItem, modelItem.GetCurrentValue(),
                out IEnumerable<string> extenderNames, out IEnumerable<string> binderNames);
            // Turned into an array once, because four groups below use the same extender names.
            string[] extenders = extenderNames.ToArray();
            AddGroup("BindToPoint", Resource1.BindingContextMenuProvider_BindToPointMenuGroup_DisplayNameText,
                Resource1.BindingContextMenuProvider_BindToPointMenuAction_DisplayNameTextFormat,
                Resource1.BindingContextMenuProvider_SingleBindToPointMenuAction_DisplayNameTextFormat, binderNames.ToArray(), BindToPoint_Execute);
            AddGroup("EditLiveBindings", Resource1.BindingContextMenuProvider_EditLiveBindingsMenuGroup_DisplayNameText,
                Resource1.BindingContextMenuProvider_EditLiveBindingsMenuAction_DisplayNameTextFormat,
                Resource1.BindingContextMenuProvider_SingleEditLiveBindingsMenuAction_DisplayNameTextFormat, extenders, EditLiveBindings_Execute);
            AddGroup("EditAllLiveBindings", Resource1.BindingContextMenuProvider_EditAllLiveBindingsMenuGroup_DisplayNameText,
                Resource1.BindingContextMenuProvider_EditAllLiveBindingsMenuAction_DisplayNameTextFormat,
                Resource1.BindingContextMenuProvider_SingleEditAllLiveBindingsMenuAction_DisplayNameTextFormat, extenders, EditAllLiveBindings_Execute);
            // Remove is enabled only for the extenders that have bindings on this element.
            foreach (NamedObjectMenuAction action in AddGroup("RemoveLiveBindings", Resource1.BindingContextMenuProvider_RemoveLiveBindingsMenuGroup_DisplayNameText,
                Resource1.BindingContextMenuProvider_RemoveLiveBindingsMenuAction_DisplayNameTextFormat,
                Resource1.BindingContextMenuProvider_SingleRemoveLiveBindingsMenuAction_DisplayNameTextFormat, extenders, RemoveLiveBindings_Execute))
                action.Enabled = LiveBindingDesignUtilities.AnyBindings(modelItem, action.ObjectName);
            foreach (NamedObjectMenuAction action in AddGroup("OnlineDesign", Resource1.BindingContextMenuProvider_OnlineDesignMenuGroup_DisplayNameText,
                Resource1.BindingContextMenuProvider_OnlineDesignMenuAction_DisplayNameTextFormat,
                Resource1.BindingContextMenuProvider_SingleOnlineDesignMenuAction_DisplayNameTextFormat, extenders, OnlineDesign_Execute))
            {
                action.Checkable = true;
                // Checked shows the current online state, and the monitoring lets the action
                // follow later changes to that state.
                action.Checked = LiveBindingDesignInstances.Current.IsOnline(action.ObjectName);
                action.AddChangedMonitoring(new OnlineChangedMonitoring(action));
            }
            var editComponentBag = new MenuAction(Resource1.BindingContextMenuProvider_EditLiveComponentBagMenuAction_DisplayNameText);
            // This action concerns the window's bag rather than a named object, so it bypasses
            // Run; EditLiveComponentBag_Execute2 shows its own errors.
            editComponentBag.Execute += (sender, e) => EditLiveComponentBag_Execute2(sender, Selection(e));
            _liveBindingGroup.Items.Add(editComponentBag);
        }

        /// <summary>
        /// Edits all the bindings of the extender of the name (of the whole window) in one dialog,
        /// and saves each element's bindings on it.
        /// </summary>
        /// <exception cref="InvalidOperationException">Nothing is selected, or the extender is not found.</exception>
        public static void InternalAllEditLiveBindingsWithException([CanBeNull] EditingContext context, [CanBeNull] Selection selection,
            [CanBeNull] string objectName)
        {
            // Throws before the try block, so no reset runs when nothing is selected.
            ModelItem root = selection?.PrimarySelection?.Root ?? throw new InvalidOperationException(Resource1.BindingContextMenuProvider_NoElementIsSelectedText);
            try
            {
                BindingExtender extender = PrepareExtender(root, objectName);
                // The bindings from before editing are taken first, so their target objects can be
                // passed along with the edited bindings below.
                IAbstractBinding[] oldBindings = extender.ComposedBindingBag.Bindings;
                BindingBag newBag = new BindingBagEditor().EditBindingBag(null, null, extender.Container, extender.ComposedBindingBag, false);
                // A null bag ends the edit without saving anything; the finally block still resets
                // the design instances.
                if (newBag == null)
                    return;
                ComponentModelDesignInstances.Current.AddUIService();
                // Maps each live value to a model item. GroupBy keeps the first model item when
                // several share a value, and items with a null value are left out because a
                // dictionary cannot take a null key.
                Dictionary<object, ModelItem> modelItems = root.GetAllContentedModelItems()
                    .Where(item => item.GetCurrentValue() != null)
                    .GroupBy(item => item.GetCurrentValue()).ToDictionary(group => group.Key, group => group.First());
                var failures = new List<string>();
                foreach (KeyValuePair<object, Presentation.LiveBinding.BindingCollection> pair in
                    LiveBindingDesignUtilities.GetElementBindingCollections(newBag.Bindings, oldBindings.Select(binding => binding.ValueTarget.TargetObject).Where(element => element != null)))
                {
                    // A null collection for an object is saved as an empty binding array.
                    IAbstractBinding[] bindings = pair.Value?.ToArray() ?? new IAbstractBinding[0];
                    // An object found in the XAML tree is saved on its model item, and a named
                    // object is saved through the root's component bag. Anything else is recorded
                    // as a failure, so the loop goes on with the remaining objects.
                    if (modelItems.TryGetValue(pair.Key, out ModelItem modelItem))
                        LiveBindingDesignUtilities.SaveSetBindingBag(modelItem, objectName, bindings, null);
                    else if (PresentationComponentModelUtilities.GetObjectName(pair.Key) is string name)
                        LiveBindingDesignUtilities.SaveSetComponentBindingBag(root, name, objectName, bindings, null);
                    else
                        failures.Add(string.Format(CultureInfo.CurrentCulture, Resource1.BindingContextMenuProvider_EditLiveBindings_UnknownObjectTextFormat, pair.Key));
                }
                // Failures are reported together in one exception after every other object has
                // been saved. Each message goes into Data under a key numbered from 1, so the
                // second failure uses 2 in the key format.
                if (failures.Any())
                {
                    var exception = new InvalidOperationException(Resource1.BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjectsText);
                    for (int i = 0; i < failures.Count; i++)
                        exception.Data[string.Format(CultureInfo.InvariantCulture, Resource1.BindingContextMenuProvider_EditLiveBindings_CannotSetComponentBagForSomeObjects_DataKeyTextFormat, i + 1)] = failures[i];
                    throw exception;
                }
            }
            finally
            {
                // Runs whether the edit was saved, cancelled or threw.
                ComponentModelDesignInstances.Current.ResetWithoutException();
            }
        }

        /// <summary>
        /// Opens the collection editor of the components of the window's live component bag,
        /// making the bag first where the window has none.
        /// </summary>
        public static void EditLiveComponentBag_Execute2([CanBeNull] object sender, [CanBeNull] Selection selection)
        {
            try
            {
                ModelItem root = selection?.PrimarySelection?.Root ?? throw new InvalidOperationException(Resource1.BindingContextMenuProvider_NoElementIsSelectedText);
                // A null bagProperty means the root has no component bag property at all.
                ComponentModelDesignUtilities.GetRootComponentBag(root, out ModelProperty bagProperty);
                if (bagProperty == null)
                    throw new InvalidOperationException(Resource1.BindingContextMenuProvider_EditLiveComponentBag_ComponentBagPropertyNotFoundText);
                // A bag property with no value gets a new ComponentBag, so that the editor has a
                // Components collection to work on.
                if (bagProperty.Value == null)
                    bagProperty.SetValue(new ComponentBag());
                // Reads Value again, so that a bag set just above is found.
                ModelProperty components = bagProperty.Value?.Properties.Find(nameof(ComponentBag.Components))
                    ?? throw new InvalidOperationException(Resource1.BindingContextMenuProvider_CollectionModelItemNotFoundText);
                // Edits the Components model property, so the changes are made through the model;
                // the bag's live object is passed along with it.
                NamedValueCollectionEditor.EditNamedValueCollection(root, components.PropertyType, components, bagProperty.Value.GetCurrentValue(),
                    nameof(ComponentBag.Components), null, ComponentBagEditor.ValidateComponents);
            }
            catch (Exception exception)
            {
                ExceptionBox.Show(exception);
            }
        }

        public void Dispose()
        {
            // Dispose only clears the menu items.
            ClearItems();
        }

        /// <summary>
        /// Drops the actions; those shown in the property window stop monitoring when their
        /// controls unload.
        /// </summary>
        private void ClearItems()
        {
            _liveBindingGroup.Items.Clear();
        }

        /// <summary>
        /// Adds an action per name: in a submenu, or, for a single name, in place.
        /// </summary>
        [NotNull, ItemNotNull]
        private IEnumerable<NamedObjectMenuAction> AddGroup([NotNull] string groupName, [NotNull] string displayName, [NotNull] string actionFormat,
            [NotNull] string singleActionFormat, [NotNull] string[] objectNames, [NotNull] EventHandler<MenuActionEventArgs> execute)
        {
            // With exactly one name, its action goes straight into the Live Binding group using
            // the single-action format. With several names, the actions go into a new drop-down
            // group, which is added to the Live Binding group after it is filled. For example, the
            // names {"A", "B"} give a submenu with two actions formatted by actionFormat. With no
            // names, nothing is added and an empty array is returned, so the loops in Update do
            // nothing.
            MenuGroup group = objectNames.Length == 1 ? _liveBindingGroup : new MenuGroup(groupName, displayName) { HasDropDown = true };
            var actions = objectNames.Select(name => new NamedObjectMenuAction(objectNames.Length == 1 ? singleActionFormat : actionFormat, name)).ToArray();
            foreach (NamedObjectMenuAction action in actions)
            {
                action.Execute += execute;
                group.Items.Add(action);
            }
            if (objectNames.Length > 1)
                _liveBindingGroup.Items.Add(group);
            // Returned so that Update can set Enabled, Checkable and Checked on each action.
            return actions;
        }

        [CanBeNull]
        private Selection Selection([NotNull] MenuActionEventArgs e)
        {
            // Prefers the selection carried by the event over the one in the stored context.
            return e.Selection ?? _context?.Items.GetValue<Selection>();
        }

        private void BindToPoint_Execute(object sender, MenuActionEventArgs e)
        {
            Run(sender, e, (element, binderName) =>
            {
                ComponentModelDesignUtilities.GetRootComponentBag(element, out ModelProperty bagProperty);
                // The binder is found by its model item name among the Components of the root's
                // bag. Its binding extender's object name selects the bindings to edit, starting
                // with a new point binding.
                var binder = bagProperty?.Value?.Properties.Find(nameof(ComponentBag.Components))?.Collection?
                    .FirstOrDefault(item => item.Name == binderName)?.GetCurrentValue() as PointBinder;
                EditBindings(element, PresentationComponentModelUtilities.GetObjectName(binder?.BindingExtender), true);
            });
        }

        private void EditLiveBindings_Execute(object sender, MenuActionEventArgs e)
        {
            Run(sender, e, (element, extenderName) => EditBindings(element, extenderName, false));
        }

        private void EditAllLiveBindings_Execute(object sender, MenuActionEventArgs e)
        {
            // The element is not used, because this edit works from the root of the selection.
            Run(sender, e, (element, extenderName) => InternalAllEditLiveBindingsWithException(_context, Selection(e), extenderName));
        }

        private void RemoveLiveBindings_Execute(object sender, MenuActionEventArgs e)
        {
            // Removing saves an empty binding array for the extender on the element.
            Run(sender, e, (element, extenderName) => LiveBindingDesignUtilities.SaveSetBindingBag(element, extenderName, new IAbstractBinding[0], null));
        }

        private void OnlineDesign_Execute(object sender, MenuActionEventArgs e)
        {
            // Sets the opposite of the current online state, passing the root when the element has
            // one.
            Run(sender, e, (element, extenderName) => LiveBindingDesignInstances.Current.SetOnline(element.Root ?? element,
                !LiveBindingDesignInstances.Current.IsOnline(extenderName), extenderName, element));
        }

        /// <summary>
        /// Runs an action of the menu on the selected element and the name that the action names,
        /// telling the user of a failure.
        /// </summary>
        private void Run([CanBeNull] object sender, [NotNull] MenuActionEventArgs e, [NotNull] Action<ModelItem, string> action)
        {
            try
            {
                // Both checks throw into the catch block, so a missing selection, or an action
                // without an object name, shows a message box instead of failing the menu.
                ModelItem element = Selection(e)?.PrimarySelection ?? throw new InvalidOperationException(Resource1.BindingContextMenuProvider_NoElementIsSelectedText);
                string name = (sender as NamedObjectMenuAction)?.ObjectName ?? throw new InvalidOperationException(Resource1.BindingContextMenuProvider_IncompleteMenuActionText);
                action(element, name);
            }
            catch (Exception exception)
            {
                ExceptionBox.Show(exception);
            }
        }

        /// <summary>
        /// Edits the element's bindings of the extender in a dialog (which starts with a new point
        /// binding when asked), and saves them on the element.
        /// </summary>
        private static void EditBindings([NotNull] ModelItem element, [CanBeNull] string extenderName, bool addBinding)
        {
            // An element without a root stands as its own root.
            ModelItem root = element.Root ?? element;
            try
            {
                BindingExtender extender = PrepareExtender(root, extenderName);
                object value = element.GetCurrentValue();
                // The element's component is looked up in the extender's container by its current
                // value; when it is not found, an exception is thrown.
                IComponent component = extender.Container?.Components.FindComponentWithElement(value)
                    ?? throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resource1.ElementNotFoundTextFormat, value));
                IEnumerable<IAbstractBinding> bindings = extender.GetBindingBag(component)?.Bindings ?? new IAbstractBinding[0];
                if (addBinding)
                {
                    // The new binding targets the component and is added to the container before
                    // the dialog opens, then appended after the existing bindings.
                    var binding = new PointBinding();
                    binding.ValueTarget.TargetComponent = component;
                    extender.Container.Add(binding);
                    bindings = bindings.Concat(new[] { binding });
                }
                BindingBag bag = new BindingBagEditor().EditBindingBag(null, component, extender.Container, new BindingBag(bindings.ToArray()), true);
                if (bag == null)
                    return;
                ComponentModelDesignInstances.Current.AddUIService();
                // The bag is set on the live extender first, then saved to XAML for the element.
                extender.SetBindingBag(component, bag);
                LiveBindingDesignUtilities.SaveSetBindingBag(element, extenderName, bag.Bindings, null);
            }
            finally
            {
                ComponentModelDesignInstances.Current.ResetWithoutException();
            }
        }

        /// <exception cref="InvalidOperationException">No extender of the name is found.</exception>
        [NotNull]
        private static BindingExtender PrepareExtender([NotNull] ModelItem root, [CanBeNull] string extenderName)
        {
            // Only a root whose value is a FrameworkElement is prepared. Any other root, or a
            // prepared object that is not a BindingExtender, throws; a null name is reported with
            // the no-extender text.
            if (root.GetCurrentValue() is FrameworkElement && ComponentModelDesignInstances.Current.PrepareForObject(root, extenderName) is BindingExtender extender)
                return extender;
            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resource1.BindingExtenderNotFoundTextFormat,
                extenderName ?? Resource1.NoExtenderText));
        }
    }
}
