using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Handler of the special adjustment: Saving-cloning of an binder.
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////

internal class AbstractBinderSpecialAdjustment: IBeforeSaveAdjustment, IAfterSaveAdjustment
{
    /// <summary>
    /// Set only on instances made by BeforeSave; it holds the extender detached for the duration of
    /// the save.
    /// </summary>
    [CanBeNull]
    readonly BindingExtender _bindingExtender;

    ////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Default constructor.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////////////////////

    public AbstractBinderSpecialAdjustment()
    {
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Constructor for special adjustment.
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////////////////////

    private AbstractBinderSpecialAdjustment([NotNull] BindingExtender bindingExtender)
    {
        // The instance carries per-save state, so BeforeSave returns a new object instead of
        // reusing the shared one.
        _bindingExtender = bindingExtender;
    }

    /// <summary>
    /// Detaches the binding extender before the generic save so it is not serialized inline;
    /// AfterSave restores it and saves it by name. Returns null, meaning no after-save step, when
    /// there is no extender.
    /// </summary>
    public IAfterSaveAdjustment BeforeSave(object value)
    {
        // Get the binder
        if (!(value is AbstractBinder binder))
            return null;

        // Get binding extender
        var bindingExtender = binder.BindingExtender;
        // A binder without an extender needs no after-save step.
        if (bindingExtender == null)
            return null;

        // Remove binding extender
        binder.BindingExtender = null;

        // Return adjustment for after Save
        return new AbstractBinderSpecialAdjustment(bindingExtender);
    }

    /// <summary>
    /// Must run on the instance returned by BeforeSave; on the shared instance the field is null
    /// and the method does nothing.
    /// </summary>
    public void AfterSave(ModelItem modelItem, object value, IPresentationContext presentationContext)
    {
        // Get the binder
        if (!(value is AbstractBinder binder))
        {
            // The value is not a binder, so there is nothing to restore.
            return;
        }

        // Has the binding extender been saved?
        if (_bindingExtender == null)
        {
            // Nothing was detached before the save.
            return;
        }

        // Restore binding extender
        binder.BindingExtender = _bindingExtender;

        // Save it as a name
        var modelProperty = modelItem.Properties?.Find(nameof(AbstractBinder.BindingExtender));
        // The extender is restored on the live object even if the model has no such property to
        // write to.
        if (modelProperty == null)
        {
            return;
        }
        // Writes the object name in place of the object, so the saved extender becomes a reference
        // rather than an inline copy.
        modelProperty.SetValue(PresentationComponentModelUtilities.GetObjectName(_bindingExtender));
    }
}

}
