using System.Windows;

namespace OpcDAQualityDecoder
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
