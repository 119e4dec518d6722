using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ConnectivityExplorer;

namespace BriviNex.Tests.ConnectivityExplorer
{
    /// <summary>
    /// Runs the Connectivity Explorer's main window as its program does, and finds its parts.
    /// </summary>
    internal static class ExplorerWindow
    {
        /// <summary>
        /// Shows a new main window, on the layout of the last one closed, or, with a fresh start,
        /// on the first start's layout; runs the action, then closes the window.
        /// </summary>
        public static void Run(bool freshStart, Action<ConnectivityExplorerForm> action)
        {
            if (freshStart)
            {
                var settings = (System.Configuration.ApplicationSettingsBase)typeof(ConnectivityExplorerForm).Assembly.GetType("ConnectivityExplorer.Properties.Settings")
                    .GetProperty("Default", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                settings["ProjectPageLayout"] = "";
                settings["ActiveConnectivityIndex"] = 0;
            }
            using (var form = new ConnectivityExplorerForm())
            {
                form.Show();
                try
                {
                    action(form);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Clicks MENU › COMMAND.
        /// </summary>
        public static void Click(Form form, string menu, string command)
        {
            // The command states are refreshed at the second idle.
            Application.RaiseIdle(EventArgs.Empty);
            Application.RaiseIdle(EventArgs.Empty);
            var menuItem = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "") == menu);
            menuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "").TrimEnd('.') == command).PerformClick();
        }

        /// <returns>The controls of the type in the window and its floating windows.</returns>
        public static List<T> All<T>(Form form) where T : Control
        {
            return new[] { form }.Concat(form.OwnedForms).SelectMany(f => Descendants(f)).OfType<T>().ToList();
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
