namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Tells whether a name is taken, e.g. in a designer host.
    /// </summary>
    internal interface INameVerificationService
    {
        bool ContainsName(string name);
    }
}
