using System.Windows;

namespace BriviNex.BaseLib.Presentation.LiveBinding
{
    /// <summary>
    /// The toolbox entry of live binding for WPF: dropped on a window in the designer, it does not
    /// stay, but opens the window's live component bag.
    /// </summary>
    public class WPFLiveBinding : FrameworkElement
    {
    }
}
