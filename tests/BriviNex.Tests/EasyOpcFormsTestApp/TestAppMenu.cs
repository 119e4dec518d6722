using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BriviNex.EasyOpcFormsTestApp;

namespace BriviNex.Tests.EasyOpcFormsTestApp
{
    /// <summary>
    /// Runs the test app's commands from its main form's menu, and pumps the window messages
    /// while the forms work.
    /// </summary>
    internal static class TestAppMenu
    {
        /// <summary>
        /// Clicks MENU › COMMAND in a new main form and returns the form that the command opened.
        /// </summary>
        public static Form Open(MainForm mainForm, string menu, string command)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            Click(mainForm, menu, command);
            return Application.OpenForms.Cast<Form>().Except(before).Single();
        }

        /// <summary>
        /// Clicks MENU › COMMAND in a new main form; a command that shows a modal box returns when
        /// the box closes.
        /// </summary>
        public static void Click(MainForm mainForm, string menu, string command)
        {
            var menuItem = (ToolStripMenuItem)mainForm.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == menu);
            menuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == command).PerformClick();
        }

        /// <summary>
        /// Pumps the messages while the condition holds, at most for the time given.
        /// </summary>
        public static void PumpWhile(Func<bool> condition, int milliseconds)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (condition() && stopwatch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Expands the tree along the texts given and selects the last node.
        /// </summary>
        public static TreeNode SelectNode(TreeView tree, params string[] texts)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode node = null;
            foreach (string text in texts)
            {
                node = nodes.Cast<TreeNode>().Single(n => n.Text == text);
                node.Expand();
                nodes = node.Nodes;
            }
            tree.SelectedNode = node;
            return node;
        }
    }
}
