// Stand-in for the Krypton toolkit's navigator (third-party code that the suite embeds under a
// BriviNex namespace and that no registry serves): a strip of tabs with a close button, above the
// selected page.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Krypton.Navigator
{
    /// <summary>
    /// Shows one of its pages at a time, chosen by a tab each; the close button closes the selected page.
    /// </summary>
    public class KryptonNavigator : Panel
    {
        [NotNull] private readonly ToolStrip _tabStrip;
        [NotNull] private readonly Panel _pagePanel;
        [CanBeNull] private KryptonPage _selectedPage;

        public KryptonNavigator()
        {
            Size = new Size(200, 200);
            Pages = new KryptonPageCollection(this);
            _pagePanel = new Panel { Dock = DockStyle.Fill };
            var closeButton = new ToolStripButton("×") { Name = "Close", ToolTipText = "Close", Alignment = ToolStripItemAlignment.Right };
            closeButton.Click += (sender, e) =>
            {
                if (SelectedPage != null)
                    ClosePage(SelectedPage);
            };
            _tabStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            // Added after the strip is made: under Mono, an item given to the constructor is not painted.
            _tabStrip.Items.Add(closeButton);
            Controls.Add(_pagePanel);
            Controls.Add(_tabStrip);
        }

        /// <summary>
        /// Raised when a page is closed, with the action to take, which the handler may change.
        /// </summary>
        public event EventHandler<CloseActionEventArgs> CloseAction;

        /// <summary>
        /// Raised after a page was added or removed.
        /// </summary>
        internal event EventHandler PagesChanged;

        [NotNull]
        public KryptonPageCollection Pages { get; }

        /// <summary>
        /// The page that is shown; its tab is checked.
        /// </summary>
        [CanBeNull]
        public KryptonPage SelectedPage
        {
            get => _selectedPage;
            set
            {
                if (value == _selectedPage)
                    return;
                if (_selectedPage != null)
                {
                    _selectedPage.Visible = false;
                    TabOf(_selectedPage).Checked = false;
                }
                _selectedPage = value;
                if (value != null)
                {
                    ToolStripButton tab = TabOf(value);
                    tab.Available = true;
                    tab.Checked = true;
                    value.Visible = true;
                }
            }
        }

        internal void OnPageInserted(int index, [NotNull] KryptonPage page)
        {
            var tab = new ToolStripButton(page.Text, page.ImageSmall);
            tab.Click += (sender, e) => SelectedPage = page;
            _tabStrip.Items.Insert(index, tab);
            page.Navigator = this;
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            _pagePanel.Controls.Add(page);
            page.TextChanged += page_TextChanged;
            page.Disposed += page_Disposed;
            if (_selectedPage == null)
                SelectedPage = page;
            PagesChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnPageRemoved(int index, [NotNull] KryptonPage page)
        {
            page.TextChanged -= page_TextChanged;
            page.Disposed -= page_Disposed;
            _pagePanel.Controls.Remove(page);
            page.Navigator = null;
            ToolStripItem tab = _tabStrip.Items[index];
            _tabStrip.Items.RemoveAt(index);
            tab.Dispose();
            if (page == _selectedPage)
            {
                _selectedPage = null;
                SelectAvailablePage();
            }
            PagesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the handlers of <see cref="CloseAction"/> what to do with the page, then does it.
        /// </summary>
        private void ClosePage([NotNull] KryptonPage page)
        {
            var e = new CloseActionEventArgs(page, CloseButtonAction.RemovePageAndDispose);
            CloseAction?.Invoke(this, e);
            switch (e.Action)
            {
                case CloseButtonAction.RemovePageAndDispose:
                    Pages.Remove(page);
                    page.Dispose();
                    break;
                case CloseButtonAction.RemovePage:
                    Pages.Remove(page);
                    break;
                case CloseButtonAction.HidePage:
                    // The tab comes back when the page is selected again.
                    TabOf(page).Available = false;
                    if (page == _selectedPage)
                    {
                        SelectedPage = null;
                        SelectAvailablePage();
                    }
                    break;
            }
        }

        private void SelectAvailablePage()
        {
            SelectedPage = Pages.FirstOrDefault(page => TabOf(page).Available);
        }

        [NotNull]
        private ToolStripButton TabOf([NotNull] KryptonPage page) => (ToolStripButton)_tabStrip.Items[Pages.IndexOf(page)];

        private void page_TextChanged(object sender, EventArgs e)
        {
            var page = (KryptonPage)sender;
            TabOf(page).Text = page.Text;
        }

        private void page_Disposed(object sender, EventArgs e)
        {
            // While the navigator itself is disposed, its pages go with it.
            if (!Disposing)
                Pages.Remove((KryptonPage)sender);
        }
    }

    /// <summary>
    /// The pages of a navigator, which shows each page added and forgets each page removed.
    /// </summary>
    public class KryptonPageCollection : Collection<KryptonPage>
    {
        [NotNull] private readonly KryptonNavigator _navigator;

        internal KryptonPageCollection([NotNull] KryptonNavigator navigator)
        {
            _navigator = navigator;
        }

        protected override void InsertItem(int index, KryptonPage item)
        {
            base.InsertItem(index, item);
            _navigator.OnPageInserted(index, item);
        }

        protected override void RemoveItem(int index)
        {
            KryptonPage item = this[index];
            base.RemoveItem(index);
            _navigator.OnPageRemoved(index, item);
        }

        protected override void SetItem(int index, KryptonPage item)
        {
            RemoveAt(index);
            Insert(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveAt(Count - 1);
        }
    }
}
