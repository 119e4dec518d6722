namespace BriviNex.BaseLib.ComponentModel.Referencing
{
    /// <summary>
    /// Holds the documentation of the namespace: references of components by name, for designers.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
