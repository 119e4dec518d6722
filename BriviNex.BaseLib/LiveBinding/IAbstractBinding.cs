namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A binding that a binding bag holds; a binder of its kind brings it online.
    /// </summary>
    public interface IAbstractBinding
    {
    }
}
