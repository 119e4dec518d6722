using System;
using System.Drawing;
using System.Windows.Forms;

namespace PropertyGridHost
{
    /// <summary>
    /// Does a designer's part for the type editors that no program shows: a PropertyGrid over an
    /// object with a property of each such type.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreateForm());
        }

        /// <returns>The window: a PropertyGrid over new <see cref="EditedValues"/>.</returns>
        public static Form CreateForm()
        {
            var form = new Form { Text = "PropertyGrid Host", ClientSize = new Size(480, 400) };
            form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new EditedValues() });
            return form;
        }
    }
}
