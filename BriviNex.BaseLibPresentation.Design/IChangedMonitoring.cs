using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// Watches a state that a menu action shows (e.g. whether an extender is online): the action
    /// subscribes while someone listens to its changes.
    /// </summary>
    internal interface IChangedMonitoring
    {
        [NotNull]
        Action SubscribeToChangedMonitoring { get; }

        [NotNull]
        Action UnsubscribeFromChangedMonitoring { get; }
    }
}
