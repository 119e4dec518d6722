namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Internal documentation for the <see cref="Design.Extensions" /> namespace.
    /// </summary>
    /// <exclude />
    internal class NamespaceDoc
    {
    }
}
