namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// A component through which a binding extender's bindings of one kind go online: a binder.
    /// </summary>
    public interface IBindingProvider
    {
    }
}
