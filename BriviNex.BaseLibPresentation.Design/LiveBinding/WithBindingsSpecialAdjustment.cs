/*
 * Save-time hook pair that takes INamedReference binding groups out of a SetBindingBag's bindings
 * before the model save and puts them back afterwards. An instance built with just the property
 * name acts as a factory: BeforeSave strips the groups and returns a second instance that holds
 * them by position. That instance's AfterSave writes each group back both into the saved item's
 * BindingGroup model property and onto the live binding object through reflection. Alignment
 * relies on the saved collection keeping the order of the bindings.
 */
using System;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.LiveBinding;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class WithBindingsSpecialAdjustment : IBeforeSaveAdjustment, IAfterSaveAdjustment
    {
        #region Construction

        /// <summary>
        /// An instance built this way has a null _bindingGroups, so its own AfterSave does nothing.
        /// </summary>
        public WithBindingsSpecialAdjustment([NotNull] string propertyName)
        {
            this._propertyName = propertyName;
        }

        // ReSharper disable once AnnotateNotNullParameter
        private WithBindingsSpecialAdjustment(
            [NotNull] string propertyName, [NotNull] Collection<IAbstractBinding> bindings)
        {
            this._propertyName = propertyName;
            // The groups are stripped here, during construction, and this changes the bindings in
            // place.
            this._bindingGroups = AdjustBindingsBeforeSave(bindings);
        }

        #endregion

        #region IBeforeSaveAdjustment Members

        public IAfterSaveAdjustment? BeforeSave(object value)
        {
            // Values that are not a SetBindingBag, or that have no bindings, need no after-save
            // step, so null is returned.
            if (!(value is SetBindingBag setBindingBag))
                return null;
            var bindings = setBindingBag.Bindings;
            if (bindings == null)
                return null;
            return new WithBindingsSpecialAdjustment(this._propertyName, bindings);
        }

        #endregion

        #region IAfterSaveAdjustment Members

        public void AfterSave(ModelItem modelItem, object value, IPresentationContext? presentationContext)
        {
            if (this._bindingGroups is null)
                return;
            var bindingsProperty = modelItem.Properties?.Find(this._propertyName);
            if (bindingsProperty is null)
                return;
            AdjustBindingsAfterSave(bindingsProperty, this._bindingGroups);
        }

        #endregion

        [NotNull]
        [ItemCanBeNull]
        public static INamedReference[] AdjustBindingsBeforeSave([NotNull] Collection<IAbstractBinding> bindings)
        {
            // One slot per binding, null where no named group was removed. Example: bindings [A
            // with named group g, B without] give [g, null], and A's BindingGroup is cleared.
            var bindingGroups = new INamedReference[bindings.Count];
            var index = 0;
            foreach (var binding in bindings)
            {
                bindingGroups[index] = default!;
                if (binding is BindingBase bindingBase)
                {
                    if (bindingBase.BindingGroup is INamedReference namedReference)
                    {
                        bindingGroups[index] = namedReference;
                        bindingBase.BindingGroup = default!;
                    }
                }
                index++;
            }
            return bindingGroups;
        }

        public static void AdjustBindingsAfterSave(
            [NotNull] ModelProperty bindingsModelProperty, [NotNull] INamedReference[] bindingGroups)
        {
            // Only positions present in both the stored array and the saved collection are
            // restored. Example: 3 stored groups and 2 saved items restore indexes 0 and 1 only.
            var count = Math.Min(bindingGroups.Length, bindingsModelProperty.Collection?.Count ?? 0);
            for (var index = 0; index < count; index++)
            {
                if (!(bindingGroups[index] is null))
                {
                    var itemModelItem = bindingsModelProperty.Collection?[index];
                    if (itemModelItem is null)
                        continue;
                    var bindingGroupModelProperty = itemModelItem.Properties?.Find("BindingGroup");
                    // The model property gets a new NamedReference copied from the stored one,
                    // while the live binding object gets the stored reference itself.
                    bindingGroupModelProperty?.SetValue(new NamedReference(bindingGroups[index]));

                    var bindingValue = itemModelItem.GetCurrentValue();
                    if (bindingValue is null)
                        continue;
                    var type = bindingValue.GetType();
                    var propertyInfo = type.GetPropertyOnNearestLevel("BindingGroup");
                    propertyInfo?.SetValue(bindingValue, bindingGroups[index]);
                }
            }
        }

        #region Private Fields

        [NotNull]
        private readonly string _propertyName;

        /// <summary>
        /// Set only on instances returned by BeforeSave.
        /// </summary>
        [CanBeNull]
        private readonly INamedReference[]? _bindingGroups;

        #endregion

        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
