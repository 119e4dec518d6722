namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    // A non-public class just for documentation purposes
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    internal class NamespaceDoc
    {
    }
}
