using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Launcher.Properties
{
    /// <summary>
    /// The images of the launcher, from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("Launcher.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap _1475434388_button_play_green
            => (Bitmap)ResourceManager.GetObject("1475434388_button_play_green", Culture);
    }
}
