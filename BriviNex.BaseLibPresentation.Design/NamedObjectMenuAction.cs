/*
 * Designer context-menu action whose caption is a format string filled with an object name, and
 * which is shown only while a name is set. Its CheckedChanged event relays the base action's
 * PropertyChanged notifications for "Checked" while a change monitor is subscribed. The first
 * handler added subscribes the monitor, and removing the last handler unsubscribes it. The public
 * constructor supplies no monitor delegates, so handlers added before AddChangedMonitoring do not
 * subscribe.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Windows.Design.Interaction;
using JetBrains.Annotations;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class NamedObjectMenuAction : MenuAction
    {
        [NotNull]
        [LocalizationRequired]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _displayNameTextFormat;

        [CanBeNull]
        [LocalizationRequired(false)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _objectName;

        [CanBeNull]
        private Action _subscribeToChangedMonitoring;

        [CanBeNull]
        private Action _unsubscribeFromChangedMonitoring;

        /// <summary>
        /// True while the monitor is subscribed and PropertyChanged is hooked; it gates subscribing
        /// in add and unsubscribing in remove so each happens once.
        /// </summary>
        private bool _subscribedToChangedMonitoring;

        public NamedObjectMenuAction([NotNull] [LocalizationRequired] string displayNameTextFormat,
            [CanBeNull] [LocalizationRequired(false)] string objectName)
            : this(null, null, Check.PassThroughNonNull(displayNameTextFormat, nameof(displayNameTextFormat)), objectName)
        {
        }

        private NamedObjectMenuAction([CanBeNull] Action subscribeToChangedMonitoring, [CanBeNull] Action unsubscribeToChangedMonitoring,
            [NotNull] [LocalizationRequired] string displayNameTextFormat, [CanBeNull] [LocalizationRequired(false)] string objectName)
            : base(BuildDisplayName(Check.PassThroughNonNull(displayNameTextFormat, nameof(displayNameTextFormat)), objectName))
        {
            _displayNameTextFormat = displayNameTextFormat;
            _objectName = objectName;

            // A null objectName leaves the action hidden from the start; an empty string still
            // shows it.
            RefreshVisible();

            _subscribeToChangedMonitoring = subscribeToChangedMonitoring;
            _unsubscribeFromChangedMonitoring = unsubscribeToChangedMonitoring;
        }

        [CanBeNull]
        public string ObjectName
        {
            get { return _objectName; }
            set
            {
                _objectName = value;
                // The caption is rebuilt from the stored format on each set; for example, format
                // "Go to {0}" with name "grid1" gives "Go to grid1", while null gives "Go to " and
                // hides the action.
                DisplayName = BuildDisplayName(_displayNameTextFormat, _objectName);
                RefreshVisible();
            }
        }

        [NotNull]
        public string DisplayNameTextFormat => _displayNameTextFormat;

        /// <summary>
        /// Replaces the delegates. If a handler is already attached, the subscription moves from
        /// the earlier monitoring to this one.
        /// </summary>
        public void AddChangedMonitoring([NotNull] IChangedMonitoring changedMonitoring)
        {
            // When already subscribed, the old monitor is released and the new one subscribed at
            // once so live handlers keep receiving changes; PropertyChanged stays hooked
            // throughout.
            if (_subscribedToChangedMonitoring)
            {
                _unsubscribeFromChangedMonitoring?.Invoke();
                changedMonitoring.SubscribeToChangedMonitoring();
            }
            _subscribeToChangedMonitoring = changedMonitoring.SubscribeToChangedMonitoring;
            _unsubscribeFromChangedMonitoring = changedMonitoring.UnsubscribeFromChangedMonitoring;
        }

        [field: NonSerialized]
        private event EventHandler<EventArgs> InternalCheckedChanged;

        public event EventHandler<EventArgs> CheckedChanged
        {
            add
            {
                InternalCheckedChanged += value;

                // Subscribe to ChangedMonitoring
                if (!_subscribedToChangedMonitoring)
                {
                    if (_subscribeToChangedMonitoring != null)
                    {
                        _subscribeToChangedMonitoring();
                        PropertyChanged += NamedObjectMenuAction_PropertyChanged;
                        _subscribedToChangedMonitoring = true;
                    }
                }
            }

            remove
            {
                InternalCheckedChanged -= value;

                // Unsubscribe from ChangedMonitoring
                if (InternalCheckedChanged == null)
                {
                    if (_subscribedToChangedMonitoring)
                    {
                        if (_unsubscribeFromChangedMonitoring != null)
                        {
                            _unsubscribeFromChangedMonitoring();
                            // ReSharper disable once DelegateSubtraction
                            PropertyChanged -= NamedObjectMenuAction_PropertyChanged;
                            _subscribedToChangedMonitoring = false;
                        }
                    }
                }
            }
        }

        private void NamedObjectMenuAction_PropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            // Other property names are ignored, and the event carries this action as sender rather
            // than the original sender.
            if (string.Equals(e.PropertyName, "Checked"))
                InternalCheckedChanged?.Invoke(this, new EventArgs());
        }

        private void RefreshVisible()
        {
            Visible = _objectName != null;
        }

        [NotNull]
        private static string BuildDisplayName([NotNull] [LocalizationRequired] string displayNameTextFormat, [CanBeNull] [LocalizationRequired] string objectName)
        {
            // Formats with the current culture and passes the name as argument {0}, with a null
            // name replaced by an empty string.
            return string.Format(CultureInfo.CurrentCulture, displayNameTextFormat, objectName ?? "");
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
