using JetBrains.Annotations;

namespace BriviNex.BaseLib.LiveBinding
{
    /// <summary>
    /// The bindings that a binding extender gives to one object.
    /// </summary>
    public class BindingBag
    {
        public BindingBag([NotNull] IAbstractBinding[] bindings)
        {
            Bindings = bindings;
        }

        [NotNull]
        public IAbstractBinding[] Bindings { get; }
    }
}
