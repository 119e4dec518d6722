using JetBrains.Annotations;

namespace BriviNex.BaseLib.ComponentModel.Internal
{
    /// <summary>
    /// An object that stands for another, e.g. a named reference for the component it names.
    /// </summary>
    public interface IObjectProxy
    {
        /// <summary>
        /// The object stood for; null when it cannot be reached.
        /// </summary>
        [CanBeNull]
        object ProxiedObject { get; }
    }
}
