// Stand-in for the Krypton toolkit's navigator page and its close events (third-party code that
// the suite embeds under a BriviNex namespace and that no registry serves): a plain panel that a
// navigator shows as one of its tabs.
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Krypton.Navigator
{
    /// <summary>
    /// One page of a navigator: its tab shows <see cref="Control.Text"/> and <see cref="ImageSmall"/>.
    /// </summary>
    public class KryptonPage : Panel
    {
        /// <summary>
        /// Title of the page, for a header; the tab shows the text.
        /// </summary>
        public string TextTitle { get; set; }

        /// <summary>
        /// Name that finds the page again, also in a saved layout.
        /// </summary>
        public string UniqueName { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Image shown on the page's tab.
        /// </summary>
        [CanBeNull]
        public Image ImageSmall { get; set; }

        /// <summary>
        /// Navigator whose page this is, if any.
        /// </summary>
        [CanBeNull]
        internal KryptonNavigator Navigator { get; set; }

        /// <summary>
        /// Makes the page the visible page of its navigator, or shows it where it is.
        /// </summary>
        public new void Show()
        {
            if (Navigator != null)
                Navigator.SelectedPage = this;
            else
                base.Show();
        }
    }

    /// <summary>
    /// What a navigator does with a page whose close button was pressed.
    /// </summary>
    public enum CloseButtonAction
    {
        None,
        RemovePageAndDispose,
        RemovePage,
        HidePage
    }

    /// <summary>
    /// Event data that names a page.
    /// </summary>
    public class KryptonPageEventArgs : EventArgs
    {
        public KryptonPageEventArgs([NotNull] KryptonPage item)
        {
            Item = item;
        }

        [NotNull]
        public KryptonPage Item { get; }
    }

    /// <summary>
    /// Event data of a page being closed, whose handler may choose another action.
    /// </summary>
    public class CloseActionEventArgs : KryptonPageEventArgs
    {
        public CloseActionEventArgs([NotNull] KryptonPage item, CloseButtonAction action)
            : base(item)
        {
            Action = action;
        }

        public CloseButtonAction Action { get; set; }
    }
}
