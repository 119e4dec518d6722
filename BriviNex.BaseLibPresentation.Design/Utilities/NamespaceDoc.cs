using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Implements utility methods that may be used for marking up DLL-embedded help files.
    /// <note type="implement">This class contains implementation details which can change at any later time.</note>
    /// </summary>
    /// <threadsafety static="true" instance="true" />
    [UsedImplicitly]
    internal class NamespaceDoc
    {
    }
}
