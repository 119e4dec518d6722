using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Browsing.Specialized.Internal
{
    /// <summary>
    /// Browses the file system: the folders in a tree, the entries of the current folder in a
    /// list. The folder first given is the root of the tree.
    /// </summary>
    [ToolboxItem(false)]
    public class FileSystemBrowseControl : UserControl, ISupportInitialize
    {
        [NotNull] private readonly TreeView _treeView;
        [NotNull] private readonly ListView _listView;
        [CanBeNull] private DirectoryInfo _listedDirectory;
        private bool _initializing;
        private bool _showing;
        private bool _selectingInList;

        public FileSystemBrowseControl()
        {
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            _listView = new ListView { Dock = DockStyle.Fill, HideSelection = false, MultiSelect = false };
            var splitContainer = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 40 };
            splitContainer.Panel1.Controls.Add(_treeView);
            splitContainer.Panel2.Controls.Add(_listView);
            Controls.Add(splitContainer);

            _treeView.BeforeExpand += treeView_BeforeExpand;
            _treeView.AfterSelect += treeView_AfterSelect;
            _listView.SelectedIndexChanged += listView_SelectedIndexChanged;
            _listView.ItemActivate += listView_ItemActivate;
            InputsOutputs.CurrentInfoChanged += InputsOutputs_CurrentInfoChanged;
        }

        /// <summary>
        /// The current file or folder.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FileSystemBrowseInputsOutputs InputsOutputs { get; } = new FileSystemBrowseInputsOutputs();

        /// <summary>
        /// How the entries are shown.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FileSystemBrowseMode Mode { get; } = new FileSystemBrowseMode();

        /// <summary>
        /// How the list shows the entries.
        /// </summary>
        [DefaultValue(View.LargeIcon)]
        public View View
        {
            get { return _listView.View; }
            set { _listView.View = value; }
        }

        /// <summary>
        /// Raised when the current file or folder changes.
        /// </summary>
        public event EventHandler CurrentNodeChanged;

        /// <summary>
        /// Raised when the user double-clicks a file (a leaf); a double-clicked folder is browsed
        /// into.
        /// </summary>
        public event EventHandler NodeDoubleClick;

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
            ShowCurrent();
        }

        private void InputsOutputs_CurrentInfoChanged(object sender, EventArgs e)
        {
            ShowCurrent();
            CurrentNodeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the current folder in the tree and its entries in the list, and selects the
        /// current file.
        /// </summary>
        private void ShowCurrent()
        {
            FileSystemInfo currentInfo = InputsOutputs.CurrentInfo;
            if (_initializing || currentInfo == null)
                return;
            DirectoryInfo directory = currentInfo as DirectoryInfo ?? ((FileInfo)currentInfo).Directory;
            if (directory == null)
                return;

            _showing = true;
            try
            {
                // An entry selected in the list stays in the list, even a folder.
                if (!_selectingInList)
                {
                    _treeView.SelectedNode = FindOrMakeNode(directory);
                    if (_listedDirectory == null || Key(_listedDirectory) != Key(directory))
                        FillList(directory);
                }
                foreach (ListViewItem item in _listView.Items)
                    item.Selected = ((FileSystemInfo)item.Tag).FullName == currentInfo.FullName;
            }
            finally
            {
                _showing = false;
            }
        }

        /// <summary>
        /// Finds the tree node of a folder under the root, expanding the way to it. A folder
        /// outside of the root becomes the new root.
        /// </summary>
        [NotNull]
        private TreeNode FindOrMakeNode([NotNull] DirectoryInfo directory)
        {
            string key = Key(directory);
            TreeNode node = _treeView.Nodes.Cast<TreeNode>().FirstOrDefault();
            if (node == null || !key.StartsWith(Key((DirectoryInfo)node.Tag), StringComparison.Ordinal))
            {
                _treeView.Nodes.Clear();
                node = MakeNode(directory);
                _treeView.Nodes.Add(node);
                node.Expand();
            }
            while (Key((DirectoryInfo)node.Tag) != key)
            {
                node.Expand();
                TreeNode child = node.Nodes.Cast<TreeNode>().FirstOrDefault(
                    n => n.Tag != null && key.StartsWith(Key((DirectoryInfo)n.Tag), StringComparison.Ordinal));
                if (child == null)
                    break;
                node = child;
            }
            return node;
        }

        [NotNull]
        private static TreeNode MakeNode([NotNull] DirectoryInfo directory)
        {
            var node = new TreeNode(directory.Name) { Tag = directory };
            // A placeholder, so that the node can be expanded; its children are read then.
            node.Nodes.Add(new TreeNode());
            return node;
        }

        /// <summary>
        /// The full name of a folder with one separator at its end, so that a folder's key starts
        /// with the keys of the folders that hold it.
        /// </summary>
        [NotNull]
        private static string Key([NotNull] DirectoryInfo directory)
        {
            return directory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        private void FillList([NotNull] DirectoryInfo directory)
        {
            _listedDirectory = directory;
            _listView.BeginUpdate();
            try
            {
                _listView.Items.Clear();
                foreach (FileSystemInfo info in ReadEntries(directory))
                {
                    if (info is DirectoryInfo && !Mode.ShowListBranches)
                        continue;
                    string text = info is FileInfo && !Mode.ShowExtensions
                        ? Path.GetFileNameWithoutExtension(info.Name)
                        : info.Name;
                    _listView.Items.Add(new ListViewItem(text) { Tag = info });
                }
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        /// <summary>
        /// The folders, then the files of a folder, each sorted by name. A folder that can't be
        /// read has no entries.
        /// </summary>
        [NotNull]
        private static FileSystemInfo[] ReadEntries([NotNull] DirectoryInfo directory)
        {
            try
            {
                return directory.GetDirectories().OrderBy(d => d.Name, StringComparer.CurrentCultureIgnoreCase)
                    .Cast<FileSystemInfo>()
                    .Concat(directory.GetFiles().OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase))
                    .ToArray();
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is SecurityException)
            {
                return new FileSystemInfo[0];
            }
        }

        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                return;
            node.Nodes.Clear();
            foreach (DirectoryInfo subdirectory in ReadEntries((DirectoryInfo)node.Tag).OfType<DirectoryInfo>())
                node.Nodes.Add(MakeNode(subdirectory));
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!_showing && e.Node?.Tag is DirectoryInfo directory)
                InputsOutputs.CurrentInfo = directory;
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_showing || _listedDirectory == null)
                return;
            // With nothing selected, the listed folder is current again.
            ListViewItem item = _listView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            _selectingInList = true;
            try
            {
                InputsOutputs.CurrentInfo = item == null ? _listedDirectory : (FileSystemInfo)item.Tag;
            }
            finally
            {
                _selectingInList = false;
            }
        }

        private void listView_ItemActivate(object sender, EventArgs e)
        {
            ListViewItem item = _listView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            if (item == null)
                return;
            InputsOutputs.CurrentInfo = (FileSystemInfo)item.Tag;
            if (!(item.Tag is DirectoryInfo))
                NodeDoubleClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
