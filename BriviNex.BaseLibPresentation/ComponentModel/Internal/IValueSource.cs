using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// Something that stands for a value it holds, e.g. a node of a tree of values.
    /// </summary>
    public interface IValueSource
    {
        [CanBeNull]
        object Value { get; }
    }
}
