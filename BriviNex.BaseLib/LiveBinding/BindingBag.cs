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

        public override string ToString()
        {
            return DescribeCount(Bindings.Length);
        }

        /// <summary>
        /// E.g. "2 bindings".
        /// </summary>
        [NotNull]
        public static string DescribeCount(int count)
        {
            return count == 1 ? "1 binding" : count + " bindings";
        }
    }
}
