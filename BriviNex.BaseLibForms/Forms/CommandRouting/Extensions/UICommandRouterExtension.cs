using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting.Extensions
{
    public static class UICommandRouterExtension
    {
        /// <summary>
        /// Enables the menu or toolbar item where the router has an enabled handler of the command.
        /// </summary>
        public static void UpdateToolStripItem([NotNull] this UICommandRouter router, [NotNull] ToolStripItem item, [NotNull] string commandName)
        {
            item.Enabled = router.IsCommandEnabled(commandName);
        }
    }
}
