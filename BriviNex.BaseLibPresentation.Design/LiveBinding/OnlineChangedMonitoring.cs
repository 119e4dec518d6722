/*
 * Keeps a named-object menu action's checked state in step with the online state of the extender
 * it names. The two properties return delegates that attach or detach one handler on the shared
 * instance's OnlineChanged event. Each notification re-queries IsOnline by the action's current
 * object name.
 */
using System;

using JetBrains.Annotations;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class OnlineChangedMonitoring : IChangedMonitoring
    {
        [NotNull] private readonly NamedObjectMenuAction _owningMenuAction;

        public OnlineChangedMonitoring([NotNull] NamedObjectMenuAction owningMenuAction)
        {
            _owningMenuAction = owningMenuAction;
        }

        /// <summary>
        /// Each get returns a new delegate, but they all add the same handler. Invoking it twice
        /// subscribes twice, and one unsubscribe removes only one of them.
        /// </summary>
        public Action SubscribeToChangedMonitoring
        {
            get
            {
                return () =>
                {
                    LiveBindingDesignInstances.Current.OnlineChanged += Current_OnlineChanged;
                };
            }
        }

        public Action UnsubscribeFromChangedMonitoring
        {
            get
            {
                return () =>
                {
                    LiveBindingDesignInstances.Current.OnlineChanged -= Current_OnlineChanged;
                };
            }
        }

        private void Current_OnlineChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            // A null object name leaves Checked unchanged.
            if (_owningMenuAction.ObjectName != null)
                _owningMenuAction.Checked = LiveBindingDesignInstances.Current.IsOnline(_owningMenuAction.ObjectName);
        }

        [UsedImplicitly]
        private void ObjectInvariant() {}
    }
}
