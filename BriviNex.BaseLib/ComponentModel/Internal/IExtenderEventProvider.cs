namespace BriviNex.BaseLib.ComponentModel.Internal
{
    /// <summary>
    /// Gives components events that are not their own, as an extender provider gives properties.
    /// </summary>
    public interface IExtenderEventProvider
    {
        bool CanExtend(object extendee);
    }
}
