using System;
using System.ComponentModel;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.ComponentModel.Internal;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// An event of a component, named by its path: e.g. the "Shown" event of a form.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class EventSource
    {
        private static readonly MethodInfo RaiseMethod = typeof(EventSource).GetMethod(nameof(Raise), BindingFlags.Instance | BindingFlags.NonPublic);

        [CanBeNull] private EventHandler _handler;
        [CanBeNull] private Delegate _delegate;
        [CanBeNull] private EventInfo _eventInfo;
        [CanBeNull] private object _attachedComponent;

        /// <summary>
        /// The component whose event it is.
        /// </summary>
        [CanBeNull]
        public object SourceComponent { get; set; }

        /// <summary>
        /// The name of the event.
        /// </summary>
        [CanBeNull]
        public string SourcePath { get; set; }

        /// <summary>
        /// The provider that gives the component the event, where it is not the component's own.
        /// </summary>
        [CanBeNull]
        public IExtenderEventProvider ExtenderEventProvider { get; set; }

        /// <summary>
        /// Makes the other source name the same event.
        /// </summary>
        public void CopyTo([NotNull] EventSource other)
        {
            other.SourceComponent = SourceComponent;
            other.SourcePath = SourcePath;
            other.ExtenderEventProvider = ExtenderEventProvider;
        }

        /// <summary>
        /// Calls the handler whenever the event is raised, until detached. Without a component or
        /// an event name, nothing is attached.
        /// </summary>
        /// <exception cref="ArgumentException">The component has no event of that name.</exception>
        internal void Attach([NotNull] EventHandler handler)
        {
            Detach();
            if (SourceComponent == null || string.IsNullOrEmpty(SourcePath))
                return;
            EventInfo eventInfo = SourceComponent.GetType().GetEvent(SourcePath)
                ?? throw new ArgumentException($"{SourceComponent.GetType()} has no event \"{SourcePath}\".");
            _delegate = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, RaiseMethod);
            eventInfo.AddEventHandler(SourceComponent, _delegate);
            _eventInfo = eventInfo;
            _attachedComponent = SourceComponent;
            _handler = handler;
        }

        internal void Detach()
        {
            _eventInfo?.RemoveEventHandler(_attachedComponent, _delegate);
            _eventInfo = null;
            _attachedComponent = null;
            _delegate = null;
            _handler = null;
        }

        private void Raise(object sender, EventArgs e)
        {
            _handler?.Invoke(sender, e);
        }
    }
}
