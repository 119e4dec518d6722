using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// The named objects of a XAML root, as the presentation context of a provider finds them.
    /// </summary>
    public class WpfNamedReferenceProvider : INamedReferenceProvider
    {
        [NotNull] private readonly IPresentationContextProvider _presentationContextProvider;

        public WpfNamedReferenceProvider([NotNull] IPresentationContextProvider presentationContextProvider)
        {
            _presentationContextProvider = presentationContextProvider;
        }

        public ICollection NamedReferences => NameScopeHelper.GetNamedReferences(_presentationContextProvider).ToList();
    }
}
