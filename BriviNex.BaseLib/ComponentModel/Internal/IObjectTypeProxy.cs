using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.ComponentModel.Internal
{
    /// <summary>
    /// An object that stands for an object of another type, e.g. a designer's root component for
    /// the window being designed.
    /// </summary>
    public interface IObjectTypeProxy
    {
        /// <summary>
        /// The type of the object stood for.
        /// </summary>
        [CanBeNull]
        Type ProxiedObjectType { get; }
    }
}
