using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Tells the user which program runs: its product name and version.
    /// </summary>
    public static class AboutBox
    {
        /// <summary>
        /// Shows the about box of the running program in a modal box.
        /// </summary>
        public static void Show()
        {
            string product = Application.ProductName;
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            TextForm.ShowText(
                string.Format(CultureInfo.CurrentCulture, "About {0}", product),
                string.Format(CultureInfo.CurrentCulture, "{0}\nVersion {1}", product, assembly.GetName().Version),
                SystemIcons.Information);
        }
    }
}
