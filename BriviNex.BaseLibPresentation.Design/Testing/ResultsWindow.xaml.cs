using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    /// <summary>
    /// Interaction logic for ResultsWindow.xaml
    /// </summary>
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    public partial class ResultsWindow : Window
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accepts a collection of results to display in this window.
        /// </summary>
        /// <param name="results"></param>
        public void SetResults([NotNull] IEnumerable<string> results)
        {
            Always.RequiresNotNull(results, nameof(results));

            // Previous results are replaced, and the items are copied, so later changes to the
            // caller's collection do not show here. The view starts unfiltered.
            _results.Clear();
            _results.AddRange(results);
            ShowResults("");
        }

        /// <summary>
        /// Shows the results with the different prefix masks (to show one or more particular results, such as results only).
        /// </summary>
        private void ShowResults([NotNull] string mask)
        {
            ListView?.Items.Clear();
            foreach (string s in _results)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    // A line is shown when its first character is one of the mask's characters.
                    // Each filter mask contains a space, so lines starting with a space appear
                    // under every filter; an empty mask shows all. Empty lines are skipped, which
                    // also keeps Substring from throwing.
                    if (string.IsNullOrEmpty(mask) || mask.Contains(s.Substring(0, 1)))
                    {
                        ListView?.Items.Add(s);
                    }
                }
            }
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void button_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            if (ListView?.SelectedItems != null)
            {
                string text = string.Empty;
// ReSharper disable LoopCanBeConvertedToQuery
                foreach (object? item in ListView.SelectedItems)
// ReSharper restore LoopCanBeConvertedToQuery
                {
                    if (item != null)
                    {
                        // Each selected line is followed by a newline, in the order SelectedItems
                        // yields them; with nothing selected, an empty string goes to the
                        // clipboard.
                        text += item.ToString();
                        text += System.Environment.NewLine;
                    }
                }
                Clipboard.SetText(text);
            }
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void passedButton_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            // "+" marks passed lines; the other buttons use "-", "!" and "." for failed, exception
            // and warning lines.
            ShowResults(" +");
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void failedButton_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            ShowResults(" -");
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void exceptionButton_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            ShowResults(" !");
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void warningsButton_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            ShowResults(" .");
        }

        /// <summary>
        /// Implements the click event for button(s).
        /// </summary>
        private void allButton_Click([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            ShowResults("");
        }

        #region Invariant Conditions

        /// <summary>
        /// Invariant conditions.
        /// </summary>
        [JetBrains.Annotations.UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion

        [NotNull]
        private readonly List<string> _results = new List<string>();
    }
}
