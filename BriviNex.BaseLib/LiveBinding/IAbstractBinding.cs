using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A binding that a binding bag holds; a binder of its kind brings it online.
    /// </summary>
    public interface IAbstractBinding
    {
        /// <summary>
        /// Where the binding puts the values.
        /// </summary>
        [NotNull]
        ValueTarget ValueTarget { get; }
    }
}
