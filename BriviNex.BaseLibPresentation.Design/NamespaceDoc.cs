// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// Empty holder for documentation of the namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
