/*
 * Tracks which binding extenders in the shared component bag are in online design mode and tells
 * subscribers when that changes. The single static instance hooks the bag's changing, changed and
 * stop events when it is built. SetOnline refreshes the bag before an extender goes online, sets
 * OnlineDesign on the extender found by name (directly or through a PointBinder), and resets the
 * bag once no extender is online. A stop, or any component change other than an OnlineDesign edit
 * on a bag member, switches every extender offline.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;

using BriviNex.BaseLib.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

// ReSharper disable CommentTypo

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class LiveBindingDesignInstances
    {
        /// <summary>
        /// Shared component-bag holder; its events are hooked in the constructor and its bag is
        /// searched by name and enumerated by every query here.
        /// </summary>
        [NotNull] private readonly ComponentModelDesignInstances _instances;

        /// <summary>
        /// True only while AllToOffline runs. It makes nested calls return at once and keeps
        /// ComponentChanged from raising OnlineChanged for each reset extender, so one notification
        /// is raised at the end.
        /// </summary>
        private bool _inAllToOffline;

        /// <summary>
        /// Selected control from the last SetOnline call; IsOnline2 answers false for any other
        /// control. Cleared on stop.
        /// </summary>
        [CanBeNull] private ModelItem _lastSetOnlineSelectedControl;

        /// <summary>
        ///     Singleton-like accessor of <see cref="LiveBindingDesignInstances" />.
        /// </summary>
        [NotNull]
        public static readonly LiveBindingDesignInstances Current = new LiveBindingDesignInstances(ComponentModelDesignInstances.Current);

        /// <summary>
        /// Private, so Current is the only instance and the bag events are hooked once.
        /// </summary>
        private LiveBindingDesignInstances([NotNull] ComponentModelDesignInstances instances)
        {
            _instances = instances;
            _instances.ComponentChanged += _instances_ComponentChanged;
            _instances.ComponentChanging += _instances_ComponentChanging;
            _instances.StopRaised += _instances_StopRaised;
        }

        [field: NonSerialized]
        [Browsable(false)]
        public event EventHandler<EventArgs> OnlineChanged;

        /// <summary>
        /// Returns false when the name matches no extender or binder in the bag.
        /// </summary>
        public bool IsOnline([NotNull] string extenderName)
        {
            var extender = FindBindingExtenderInComponentBag(extenderName);
            return extender?.Online ?? false;
        }

        /// <summary>
        /// Identity only matters when both a control is passed and one is remembered. Example: with
        /// control A set online, asking for control B returns false even if the extender is online;
        /// a null on either side falls through to the plain extender check.
        /// </summary>
        public bool IsOnline2([NotNull] string extenderName, [CanBeNull] ModelItem selectedControl)
        {
            if (selectedControl != null && _lastSetOnlineSelectedControl != null)
                if (!ReferenceEquals(selectedControl, _lastSetOnlineSelectedControl))
                    return false;

            var extender = FindBindingExtenderInComponentBag(extenderName);
            return extender?.Online ?? false;
        }

        public void SetOnline([NotNull] ModelItem rootModelItem, bool online, [CanBeNull] string objectName,
                              [CanBeNull] ModelItem selectedControl)
        {
            // The second argument is true only when no extender is online yet, that is, when this
            // is the first one going online.
            if (online)
                _instances.Refresh(rootModelItem, !AnyIsOnline(), null);

            if (objectName != null)
            {
                var extender = FindBindingExtenderInComponentBag(objectName);
                if (extender != null)
                {
                    // OnlineChanged is raised only when the named extender was found.
                    extender.OnlineDesign = online;
                    OnOnlineChanged();
                }
            }

            // Remembered even when no name was given or no extender matched.
            _lastSetOnlineSelectedControl = selectedControl;

            // Checked after the change, so switching the last extender off resets the bag.
            if (!AnyIsOnline())
                _instances.Reset();
        }

        /// <summary>
        /// A BindingExtender name returns that extender. For a PointBinder, its extender's name is
        /// looked up again so the bag's own instance is preferred, falling back to the binder's
        /// extender reference. Null when neither resolves.
        /// </summary>
        [CanBeNull]
        private BindingExtender FindBindingExtenderInComponentBag([NotNull] string extenderOrBinderName)
        {
            object foundObject = _instances.FindObjectInComponentBag(extenderOrBinderName);

            if (foundObject is BindingExtender extender)
                return extender;

            var binder = foundObject as PointBinder;
            var nameOfExtenderOfBinder = PresentationComponentModelUtilities.GetObjectName(binder?.BindingExtender);
            if (nameOfExtenderOfBinder != null)
            {
                var extenderObject = _instances.FindObjectInComponentBag(nameOfExtenderOfBinder);
                if (extenderObject is BindingExtender extenderOfBinder)
                    return extenderOfBinder;
            }

            return binder?.BindingExtender;
        }

        [UsedImplicitly]
        private static void ClassInvariant() {}

        private void OnOnlineChanged()
        {
            OnlineChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Reads Online rather than OnlineDesign; an empty bag gives false.
        /// </summary>
        private bool AnyIsOnline()
        {
            foreach (IComponent member in _instances.ComponentBag)
            {
                if (member is BindingExtender extender)
                    if (extender.Online)
                        return true;
            }

            return false;
        }

        public void AllToOffline()
        {
            if (_inAllToOffline)
                return;

            try
            {
                _inAllToOffline = true;

                foreach (IComponent member in _instances.ComponentBag)
                {
                    if (member is BindingExtender extender)
                    {
                        if (extender.OnlineDesign)
                        {
                            // Set through the property descriptor rather than the property; any
                            // ComponentChanged callback this triggers is muted by the guard.
                            TypeDescriptor.GetProperties(extender.GetType()).Find("OnlineDesign", false)
                                ?.SetValue(extender, false);
                        }

                        // Online is cleared for every extender, whether or not OnlineDesign was
                        // set.
                        extender.Online = false;
                    }
                }
            }
            finally
            {
                // Cleared in finally so a throwing setter cannot leave notifications muted;
                // OnlineChanged is then raised once, only if the loop completed.
                _inAllToOffline = false;
            }

            OnOnlineChanged();
        }

        private void _instances_StopRaised([NotNull] object sender, [NotNull] EventArgs e)
        {
            // The remembered control is dropped first, so IsOnline2 no longer filters by it.
            _lastSetOnlineSelectedControl = null;
            AllToOffline();
        }

        private void _instances_ComponentChanging([NotNull] object sender, [NotNull] ComponentChangingEventArgs e)
        {
            // Only a whole-component change or an OnlineDesign edit on an extender that is in the
            // bag returns early. Any other change, including OnlineDesign on an extender outside
            // the bag, takes everything offline.
            if (e.Member == null || string.Equals(e.Member?.Name, "OnlineDesign"))
            {
                // Only __allow__ to change the property OnlineDesign
                if (e.Component is BindingExtender extender)
                {
                    foreach (IComponent member in _instances.ComponentBag)
                    {
                        if (ReferenceEquals(extender, member))
                            return; // We are changing the OnlineDesign property -- do not change anything
                    }
                }
            }

            AllToOffline();
        }

        private void _instances_ComponentChanged([NotNull] object sender, [NotNull] ComponentChangedEventArgs e)
        {
            // If a member of a bag has changed its OnlineDesign, update also other checkboxes
            if (e.Component is BindingExtender)
            {
                // Raised for any BindingExtender, not only bag members, unless AllToOffline is
                // running.
                if (e.Member == null || string.Equals(e.Member?.Name, "OnlineDesign"))
                {
                    // We are currently resetting OnlineDesign property therefore we should not call OnOnlineChanged
                    if (!_inAllToOffline)
                        OnOnlineChanged();
                }
            }
        }

        [UsedImplicitly]
        private void ObjectInvariant() {}
    }
}
