using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.LiveBinding;

namespace BriviNex.BaseLib.Presentation.LiveBinding
{
    /// <summary>
    /// The bindings that XAML gives an object, e.g. the content of a SetBindingBag.
    /// </summary>
    public class BindingCollection : Collection<IAbstractBinding>
    {
        public BindingCollection()
        {
        }

        public BindingCollection([NotNull] IEnumerable<IAbstractBinding> bindings)
            : base(bindings.ToList())
        {
        }

        /// <summary>
        /// A bag of these bindings, as a binding extender takes it.
        /// </summary>
        [NotNull]
        public BindingBag ToBindingBag()
        {
            return new BindingBag(this.ToArray());
        }

        public override string ToString()
        {
            return BindingBag.DescribeCount(Count);
        }
    }
}
