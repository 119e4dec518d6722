using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// A type's own step in saving or cloning its objects, registered with
    /// PresentationAdjustment.AddSpecialAdjustment; it implements one or more of the interfaces
    /// below.
    /// </summary>
    public interface ISpecialAdjustment
    {
    }

    public interface IBeforeSaveAdjustment : ISpecialAdjustment
    {
        /// <summary>
        /// Prepares the value for saving, e.g. detaches what XAML keeps elsewhere.
        /// </summary>
        /// <returns>What to do once the value is saved; null for nothing.</returns>
        [CanBeNull]
        IAfterSaveAdjustment BeforeSave([NotNull] object value);
    }

    public interface IAfterSaveAdjustment : ISpecialAdjustment
    {
        /// <param name="modelItem">The XAML item that the value was saved as.</param>
        void AfterSave([NotNull] ModelItem modelItem, [CanBeNull] object value, [CanBeNull] IPresentationContext presentationContext);
    }

    public interface IBeforeClonesAdjustment : ISpecialAdjustment
    {
        /// <param name="clones">The originals and their clones, before the clones are adjusted.</param>
        void BeforeClonesAdjustment([NotNull] object value, [NotNull] Dictionary<object, object> clones);
    }

    public interface IBeforeSaveExtensionAdjustment : ISpecialAdjustment
    {
        /// <param name="setExtendee">Whether the extension names its extendee (in a component bag).</param>
        /// <returns>The extension to save instead.</returns>
        [CanBeNull]
        ComponentExtension AdjustExtensionBeforeSave([CanBeNull] ComponentExtension componentExtension, bool setExtendee);
    }
}
