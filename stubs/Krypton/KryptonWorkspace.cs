// Stand-in for the Krypton toolkit's workspace (third-party code that the suite embeds under a
// BriviNex namespace and that no registry serves): a panel that fills with one navigator cell,
// made when pages come and removed when its last page goes.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Krypton.Workspace
{
    /// <summary>
    /// Holds pages in its cell.
    /// </summary>
    public class KryptonWorkspace : Panel
    {
        /// <summary>
        /// The cell, while the workspace has pages.
        /// </summary>
        [CanBeNull]
        internal KryptonWorkspaceCell Cell { get; private set; }

        /// <summary>
        /// The cell that holds the page, or null when the page is not in the workspace.
        /// </summary>
        [CanBeNull]
        public KryptonWorkspaceCell CellForPage([NotNull] KryptonPage page)
        {
            return Cell != null && Cell.Pages.Contains(page) ? Cell : null;
        }

        /// <summary>
        /// Adds the pages to the cell, which is made first if there is none.
        /// </summary>
        [NotNull]
        internal KryptonWorkspaceCell AddPages([NotNull] KryptonPage[] pages)
        {
            if (Cell == null)
            {
                var cell = new KryptonWorkspaceCell { Dock = DockStyle.Fill };
                cell.PagesChanged += cell_PagesChanged;
                Cell = cell;
                OnCellAdding(cell);
                Controls.Add(cell);
            }
            foreach (KryptonPage page in pages)
                Cell.Pages.Add(page);
            return Cell;
        }

        /// <summary>
        /// Called when a cell is made, before it is shown.
        /// </summary>
        protected virtual void OnCellAdding([NotNull] KryptonWorkspaceCell cell)
        {
        }

        /// <summary>
        /// Called when a cell was taken away, before it is disposed.
        /// </summary>
        protected virtual void OnCellRemoved([NotNull] KryptonWorkspaceCell cell)
        {
        }

        private void cell_PagesChanged(object sender, EventArgs e)
        {
            var cell = (KryptonWorkspaceCell)sender;
            if (cell.Pages.Count > 0)
                return;
            Controls.Remove(cell);
            Cell = null;
            OnCellRemoved(cell);
            cell.Dispose();
        }
    }

    /// <summary>
    /// A navigator that is a cell of a workspace.
    /// </summary>
    public class KryptonWorkspaceCell : KryptonNavigator
    {
    }

    /// <summary>
    /// Asks for the page of a saved layout with the unique name; a page left null is not restored.
    /// </summary>
    public class RecreateLoadingPageEventArgs : CancelEventArgs
    {
        public RecreateLoadingPageEventArgs([NotNull] string uniqueName)
        {
            UniqueName = uniqueName;
        }

        [NotNull]
        public string UniqueName { get; }

        [CanBeNull]
        public KryptonPage Page { get; set; }
    }
}
