#pragma warning disable 1587
/// <summary>
/// This namespace contains Toolbox support for the live binding design.
/// </summary>
#pragma warning restore 1587
namespace BriviNex.BaseLib.Presentation.Design.LiveBinding.Toolbox
{
    /// <summary>
    /// Empty type that only carries the namespace documentation comment above it.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
