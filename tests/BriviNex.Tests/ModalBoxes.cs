using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriviNex.Tests
{
    /// <summary>
    /// Runs an action that shows modal boxes, and handles each box that it shows.
    /// </summary>
    internal static class ModalBoxes
    {
        /// <summary>
        /// Runs the action; each modal box that it shows is given to the handler, which must close it.
        /// </summary>
        public static void Run(Action action, Action<Form> handleBox)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                        handleBox(form);
                };
                timer.Start();
                action();
            }
        }

        /// <returns>For each box shown: its caption, then the texts of its text boxes, one a line.</returns>
        public static List<string> Capture(Action action)
        {
            var seen = new List<string>();
            Run(action, form =>
            {
                seen.Add(string.Join("\n", new[] { form.Text }.Concat(form.Controls.OfType<TextBox>().Select(t => t.Text))));
                form.Close();
            });
            return seen;
        }
    }
}
