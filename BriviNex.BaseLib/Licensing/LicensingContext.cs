using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Licensing
{
    /// <summary>
    /// What a licence check is told about where a component is used: the types that use it, e.g.
    /// a design-time editor. It is immutable.
    /// </summary>
    public sealed class LicensingContext
    {
        /// <summary>
        /// The context with no types.
        /// </summary>
        [NotNull]
        public static readonly LicensingContext Empty = new LicensingContext(Type.EmptyTypes);

        internal LicensingContext([NotNull] IEnumerable<Type> contextTypes)
        {
            ContextTypes = contextTypes.ToArray();
        }

        /// <summary>
        /// The types that use the component, the first added first.
        /// </summary>
        [NotNull]
        public IReadOnlyList<Type> ContextTypes { get; }
    }
}
