using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriviNex.Tests
{
    /// <summary>
    /// Runs an action that shows modal boxes, and reads and closes each box that it shows.
    /// </summary>
    internal static class ModalBoxes
    {
        /// <returns>For each box shown: its caption, then the texts of its text boxes, one a line.</returns>
        public static List<string> Capture(Action action)
        {
            var seen = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        seen.Add(string.Join("\n", new[] { form.Text }.Concat(form.Controls.OfType<TextBox>().Select(t => t.Text))));
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }
    }
}
