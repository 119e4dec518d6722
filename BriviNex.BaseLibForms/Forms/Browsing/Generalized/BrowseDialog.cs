using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.Browsing.Generalized.Internal;
using BriviNex.BaseLib.Forms.Browsing.Parts;

namespace BriviNex.BaseLib.Forms.Browsing.Generalized
{
    /// <summary>
    /// The general browse dialog: shows what its browse support gives in a browse form and lets
    /// subclasses take the results from it.
    /// </summary>
    public class BrowseDialog : Component
    {
        /// <summary>
        /// What is browsed, and how.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        public IBrowseSupport BrowseSupport { get; set; }

        /// <summary>
        /// Shows the browse form; when the user closes it with OK, takes its results.
        /// </summary>
        public DialogResult ShowDialog([CanBeNull] IWin32Window owner = null)
        {
            using (var form = new BrowseNodesForm(BrowseSupport))
            {
                SetupForm(form, false);
                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                    RetrieveResults(form);
                return result;
            }
        }

        /// <summary>
        /// Prepares the form before it is shown.
        /// </summary>
        protected virtual void SetupForm([NotNull] BrowseNodesForm browseNodesForm, bool refreshAppearance)
        {
        }

        /// <summary>
        /// Takes the results from the form that the user closed with OK.
        /// </summary>
        protected virtual void RetrieveResults([NotNull] BrowseNodesForm browseNodesForm)
        {
        }
    }
}
