/*
 * Writes a binder's DefaultBindingGroup into the designer model after a save. BeforeSave returns
 * this same instance only when the value is a BinderBase whose group is set. AfterSave checks that
 * again, finds the matching model property and passes the group to
 * ComponentModelDesignUtilities.SaveValue.
 */
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Handler of the special adjustment: Saving of an initialized property.
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////

internal class BinderBaseSpecialAdjustment: IBeforeSaveAdjustment, IAfterSaveAdjustment
{

    public IAfterSaveAdjustment BeforeSave(object value)
    {
        // Get the object and properties
        BinderBase binderBase = value as BinderBase;
        if (binderBase?.DefaultBindingGroup == null)
        {
            return null;
        }

        // No per-call state is kept, so the shared instance can serve as its own after-save
        // adjustment.
        return this;
    }

    public void AfterSave(ModelItem modelItem, object value, IPresentationContext presentationContext)
    {
        // Get the object and properties
        if (!(value is BinderBase binderBase) || binderBase.DefaultBindingGroup == null)
        {
            return;
        }

        // If Properties is null or has no DefaultBindingGroup entry, nothing is written.
        var modelProperty = modelItem.Properties?.Find(nameof(BinderBase.DefaultBindingGroup));
        if (modelProperty == null)
        {
            return;
        }

        ComponentModelDesignUtilities.SaveValue(modelProperty, binderBase.DefaultBindingGroup, null, presentationContext);
    }
}

}
