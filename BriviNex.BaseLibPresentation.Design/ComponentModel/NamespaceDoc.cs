using System.Runtime.CompilerServices;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Provides design-time support for component model (e.g., types and components implementing
    /// <see cref="System.ComponentModel"/> interfaces), in particular type descriptors, type converters, editors,
    /// validators, and standard values.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
