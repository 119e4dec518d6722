#pragma warning disable 1591

namespace BriviNex.EasyOpc.Design
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class NamespaceDoc
    {
    }
}
