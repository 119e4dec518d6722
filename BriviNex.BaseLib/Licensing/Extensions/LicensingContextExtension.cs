using System;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Licensing.Extensions
{
    public static class LicensingContextExtension
    {
        /// <returns>A new context with the type added after those of the context.</returns>
        [NotNull]
        public static LicensingContext AddContextType([NotNull] this LicensingContext licensingContext, [NotNull] Type contextType)
        {
            return new LicensingContext(licensingContext.ContextTypes.Concat(new[] { contextType }));
        }
    }
}
