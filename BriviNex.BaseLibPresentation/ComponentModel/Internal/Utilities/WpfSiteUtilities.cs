using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities
{
    public static class WpfSiteUtilities
    {
        /// <summary>
        /// Makes the reference resolve its name in the context.
        /// </summary>
        public static void SetPresentationContext([NotNull] NamedReference namedReference, [CanBeNull] IPresentationContext presentationContext)
        {
            namedReference.PresentationContext = presentationContext;
        }
    }
}
