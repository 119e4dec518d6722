using System.Globalization;
using System.Resources;

namespace Launcher
{
    /// <summary>
    /// The texts of the launcher, from Resource1.resx.
    /// </summary>
    internal static class Resource1
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("Launcher.Resource1", typeof(Resource1).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string LauncherForm_LauncherForm_About
            => ResourceManager.GetString("LauncherForm_LauncherForm_About", Culture);

        internal static string LauncherForm_Error_Cannot_start_process
            => ResourceManager.GetString("LauncherForm_Error_Cannot_start_process", Culture);
    }
}
