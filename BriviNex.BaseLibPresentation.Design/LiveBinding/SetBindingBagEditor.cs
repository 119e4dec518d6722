/*
 * Opens the binding-bag editing dialog for the object that a set-binding-bag property extends,
 * then writes the result back to the designer model. The root element comes from the primary
 * selection; the extendee and provider name come from the property value. The named binding
 * extender is prepared through ComponentModelDesignInstances, and the extendee's component is
 * found in that extender's container. After editing, the bag is set on the extender and persisted
 * either on the element's model item or in the root component bag by name. The shared design-time
 * instances are reset in a finally block, and any exception is shown to the user instead of
 * propagating.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.Windows.Design.PropertyEditing;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "WPF")]
    internal class SetBindingBagEditor : DialogPropertyValueEditor
    {
        public SetBindingBagEditor()
        {
            this.InlineEditorTemplate = this._editorResources["SetBindingBagEditorTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Every exception from the edit path, including the InvalidOperationExceptions thrown for
        /// missing root, extendee, extender or component, ends up in an ExceptionBox.
        /// </summary>
        public override void ShowDialog(PropertyValue? propertyValue, IInputElement? commandSource)
        {
            try
            {
                InternalShowDialog(propertyValue, commandSource);
            }
            catch (Exception ex)
            {
                ExceptionBox.Show(ex);
            }
        }


        private void InternalShowDialog(PropertyValue? propertyValue, IInputElement? commandSource)
        {
            if (propertyValue is null)
                return;

            // The root is taken from the current primary selection, not from the property value,
            // and it must hold a FrameworkElement.
            var root = propertyValue.ParentProperty?.Context?.Items?.GetValue<Microsoft.Windows.Design.Interaction.Selection>()?.PrimarySelection?.Root;
            if (root is null)
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);
            if (!(root.GetCurrentValue() is FrameworkElement))
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);

            // single must have a value: true selects the element save path and needs
            // extendeeModelItem, false selects the component path and needs a component name.
            var extendee = propertyValue.GetExtendee(out var single, out _, out var extendeeModelItem);
            if (extendee is null || !single.HasValue)
                throw new InvalidOperationException(Resource1.SetBindingBagEditor_ExtendeeNotFoundText);

            // The provider name comes from the nearest parent SetExtendedProperty's Provider and
            // may be null; the check below rejects a null or empty name.
            var providerName = PresentationComponentModelUtilities.GetObjectName(
                propertyValue.GetParentObject<SetExtendedProperty>(true)?.Provider);
            var modified = false;
            // ReSharper disable once NotDisposedResource
            try
            {
                // These checks sit inside the try, so the finally reset also runs when
                // PrepareForObject succeeds but the result is rejected.
                if (!(ComponentModelDesignInstances.Current.PrepareForObject(root, providerName) is BindingExtender
                    bindingExtender) || string.IsNullOrEmpty(providerName))
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource1.BindingExtenderNotFoundTextFormat,
                        providerName ?? Resource1.NoExtenderText));
                }
                // The proxy is unwrapped first because the container is searched for the
                // underlying element.
                var unwrappedExtendee = (extendee as IObjectProxy)?.ProxiedObject ?? extendee;

                var component = bindingExtender.Container?.Components?
                        .FindComponentWithElement(unwrappedExtendee);
                if (component is null)
                {
                    // Unfortunately, this component can sometimes have a weird object proxy
                    // which we cannot handle, so just search by name.
                    var extendeeName = PresentationComponentModelUtilities.GetObjectName(extendee);
                    if (extendeeName is not null)
                    {
                        component = bindingExtender.Container?.Components?
                            .FindComponentByName(extendeeName);
                    }
                }
                var extendeeComponentName = PresentationComponentModelUtilities.GetObjectName(component);
                // Three cases fail: no component found; the element path without a model item; the
                // component path without a component name.
                if (component is null ||
                    (extendeeModelItem is null && single.Value) ||
                    (!single.Value && string.IsNullOrEmpty(extendeeComponentName)))
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource1.ElementNotFoundTextFormat, extendee));
                }
                // The current bag is read from the extender and passed to the dialog as its
                // starting value; a null result from the dialog skips all saving.
                var oldBindingBag = bindingExtender.GetBindingBag(component);
                var newBindingBag =
                    // ReSharper disable once NotDisposedResource
                    new BindingBagEditor().EditBindingBag(default, component, bindingExtender.Container,
                        oldBindingBag, true);
                if (newBindingBag is not null)
                {
                    // Unfortunately, this is necessary, probably due to weird services chaining required by some bindings
                    ComponentModelDesignInstances.Current.AddUIService();

                    // Setting and then re-reading the bag means the bindings persisted are the
                    // ones the extender holds after SetBindingBag, not the dialog's own object.
                    bindingExtender.SetBindingBag(component, newBindingBag);
                    newBindingBag = bindingExtender.GetBindingBag(component);
                    if (single.Value)
                    {
                        LiveBindingDesignUtilities.SaveSetElementBindingBag(extendeeModelItem!,
                            providerName, newBindingBag.Bindings.ToArray(), default);
                    }
                    else
                    {
                        LiveBindingDesignUtilities.SaveSetComponentBindingBag(root,
                            extendeeComponentName!, providerName, newBindingBag.Bindings.ToArray(),
                            default);
                        // Only the component path sets modified, so only it triggers the
                        // properties window refresh below.
                        modified = true;
                    }
                }
            }
            finally
            {
                // The reset runs on success, on a null dialog result and on an exception alike, so
                // the state set up by PrepareForObject and AddUIService is reset after every edit
                // attempt.
                ComponentModelDesignInstances.Current.ResetWithoutException();
                if (modified)
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    WpfPropertiesWindowUtilities.Refresh(propertyValue.ParentProperty?.Context, true);
                }
            }
        }

        #region Private Fields

        [NotNull]
        private readonly EditorResources _editorResources = new();

        #endregion

        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        { }

        #endregion
    }
}
