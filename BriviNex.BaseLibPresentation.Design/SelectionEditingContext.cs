using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// Represents a context wrapper, that contains a <see cref="Selection" /> representing an "in-place" selection
    /// in an inner design surface.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A <b>SelectionEditingContext</b> contains all context items of an original <see cref="EditingContext" />,
    /// except that the selection is replaced by the given one. The services of the original context are shared.
    /// </para>
    /// </remarks>
    internal class SelectionEditingContext : EditingContext
    {
        [CanBeNull]
        private ContextItemManager _contextItemManager;

        [CanBeNull]
        private readonly EditingContext _originalEditingContext;

        [CanBeNull]
        private readonly Selection _selection;

        /// <summary>
        /// Either argument may be null; a null context falls back to fresh services and a null
        /// selection adds no selection item.
        /// </summary>
        public SelectionEditingContext([CanBeNull] EditingContext originalEditingContext, [CanBeNull] Selection selection)
        {
            _originalEditingContext = originalEditingContext;
            _selection = selection;
        }

        protected override ServiceManager CreateServiceManager()
        {
            // Services are shared with the original context, so services added through either
            // context are visible in both.
            return _originalEditingContext?.Services ?? base.CreateServiceManager();
        }

        protected override ContextItemManager CreateContextItemManager()
        {
            // The manager is cached because the base class may request it more than once; building
            // it again would repeat the copy below.
            if (_contextItemManager != null)
                return _contextItemManager;

            ContextItemManager newContextItemManager = base.CreateContextItemManager();

            // Stored before it is filled, so a nested call during filling gets this same instance.
            _contextItemManager = newContextItemManager;
            // ReSharper disable once PossibleNullReferenceException
            if (newContextItemManager != null)
            {
                if (_selection != null)
                    newContextItemManager.SetValue(_selection);

                ContextItemManager originalItems = _originalEditingContext?.Items;
                if (originalItems != null)
                {
                    foreach (ContextItem item in originalItems)
                    {
                        // The original selection is skipped so that only the given selection is
                        // kept, even when that selection is null.
                        if ((item != null) && (item.ItemType != typeof (Selection)))
                            newContextItemManager.SetValue(item);
                    }
                }
            }

            return newContextItemManager;
        }
    }
}
