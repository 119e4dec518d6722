// Stand-in for the model service of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.Services, which no registry serves).
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Services
{
    /// <summary>
    /// The model of the edited XAML document.
    /// </summary>
    public abstract class ModelService
    {
        /// <summary>
        /// The model item of the document's root element.
        /// </summary>
        public abstract ModelItem Root { get; }
    }
}

namespace Microsoft.Windows.Design.Extensibility
{
    // The designer's extensibility namespace, imported by the extensions; they use no type of it.
    internal static class NamespaceDoc
    {
    }
}
