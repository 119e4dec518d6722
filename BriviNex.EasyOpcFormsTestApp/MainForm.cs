using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BriviNex.EasyOpcFormsTestApp
{
    /// <summary>
    /// The test app's main form. Its menu has a menu for each folder of commands: the static
    /// classes whose names end with "Commands", in a namespace under this one; each parameterless
    /// static method of such a class is a command.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            var menuStrip = new MenuStrip();
            var commandClasses = typeof(MainForm).Assembly.GetTypes()
                .Where(t => t.IsAbstract && t.IsSealed && t.Name.EndsWith("Commands", StringComparison.Ordinal)
                    && t.Namespace != null && t.Namespace.StartsWith(typeof(MainForm).Namespace + ".", StringComparison.Ordinal))
                .GroupBy(t => t.Namespace.Substring(t.Namespace.LastIndexOf('.') + 1))
                .OrderBy(g => g.Key, StringComparer.Ordinal);
            foreach (var folder in commandClasses)
            {
                var menu = new ToolStripMenuItem(ToWords(folder.Key));
                foreach (MethodInfo method in folder.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && !m.IsSpecialName && !m.Name.Contains("<"))
                    .OrderBy(m => m.Name, StringComparer.Ordinal))
                {
                    var action = (Action)Delegate.CreateDelegate(typeof(Action), method);
                    menu.DropDownItems.Add(ToWords(method.Name), null, (sender, e) => action());
                }
                menuStrip.Items.Add(menu);
            }
            MainMenuStrip = menuStrip;
            Controls.Add(menuStrip);
            ClientSize = new System.Drawing.Size(480, 240);
            Text = "EasyOpc Forms Test App";
        }

        /// <summary>
        /// "CompositeLiveBinding" gives "Composite Live Binding"; "DataAccess" gives "Data Access";
        /// "UA" stays.
        /// </summary>
        private static string ToWords(string name)
        {
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}
