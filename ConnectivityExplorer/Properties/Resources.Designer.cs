using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ConnectivityExplorer.Properties
{
    /// <summary>
    /// The images of the Connectivity Explorer, from Resources.resx (single-colour placeholders).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("ConnectivityExplorer.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap blue_folder_tree
            => (Bitmap)ResourceManager.GetObject("blue_folder_tree", Culture);

        internal static Bitmap blue_folder_tree_10
            => (Bitmap)ResourceManager.GetObject("blue_folder_tree_10", Culture);

        internal static Bitmap VSObject_Module___2
            => (Bitmap)ResourceManager.GetObject("VSObject_Module___2", Culture);

        internal static Bitmap VSObject_Module___2_010
            => (Bitmap)ResourceManager.GetObject("VSObject_Module___2_010", Culture);

        internal static Bitmap flash
            => (Bitmap)ResourceManager.GetObject("flash", Culture);

        internal static Bitmap Error
            => (Bitmap)ResourceManager.GetObject("Error", Culture);

        internal static Bitmap Warning
            => (Bitmap)ResourceManager.GetObject("Warning", Culture);

        internal static Bitmap information_white
            => (Bitmap)ResourceManager.GetObject("information_white", Culture);

        internal static Bitmap Key
            => (Bitmap)ResourceManager.GetObject("Key", Culture);

        internal static Bitmap Lock
            => (Bitmap)ResourceManager.GetObject("Lock", Culture);
    }
}
