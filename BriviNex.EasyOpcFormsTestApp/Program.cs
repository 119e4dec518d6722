using System;
using System.Windows.Forms;

namespace BriviNex.EasyOpcFormsTestApp
{
    internal static class Program
    {
        /// <summary>
        /// Opens the main form, whose menu runs the test commands.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
