namespace BriviNex.BaseLib.Presentation.Resources
{
    /// <summary>
    /// Holds the documentation of the namespace: resources of the WPF part of the base library.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
