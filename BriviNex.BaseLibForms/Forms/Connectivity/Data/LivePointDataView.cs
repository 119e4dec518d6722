using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Forms.Common;

namespace BriviNex.BaseLib.Forms.Connectivity.Data
{
    /// <summary>
    /// A list of point rows with their values, timestamps and statuses. While online (the default,
    /// also switched by the toolbar's Online button), each row's point is subscribed through the
    /// connectivity and its values are shown as they come. A row's menu reads, writes, copies and
    /// removes rows; the toolbar saves and opens the rows as an XML file.
    /// </summary>
    /// <remarks>
    /// Copying gives the selected rows as text, one a line: with <see cref="CopyInExcelFormat"/>,
    /// a header line and the columns separated by tabs; without, "point: value  timestamp  status".
    /// With <see cref="CopyDataAsDynamic"/> the columns are only the point and, instead of its
    /// value, a formula that gets the live value from the spreadsheet add-in: =RTD("BriviNex.LiveData",,"field1",...)
    /// with <see cref="UseRtdFriendlyFormat"/>, else the add-in's function =BriviNex.LiveData("field1",...);
    /// the fields are the point's public read-write properties as text.
    /// </remarks>
    public class LivePointDataView : UserControl, ISupportInitialize
    {
        private const string AddInName = "BriviNex.LiveData";
        private const string FileFilter = "Live point data (*.xml)|*.xml|All files (*.*)|*.*";

        [NotNull] private readonly ListView _listView;
        [NotNull] private readonly ToolStripButton _onlineButton;
        [NotNull] private readonly List<Row> _rows = new List<Row>();
        [CanBeNull] private IConnectivity _connectivity;
        private bool _online = true;
        private bool _initializing;
        private bool _modified;
        private bool _copyDataAsDynamic;
        private bool _copyInExcelFormat;
        private bool _useRtdFriendlyFormat;

        public LivePointDataView()
        {
            Size = new Size(640, 300);
            _listView = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                ContextMenuStrip = new ContextMenuStrip(),
            };
            _listView.Columns.Add("Point", 320);
            _listView.Columns.Add("Value", 120);
            _listView.Columns.Add("Timestamp", 160);
            _listView.Columns.Add("Status", 240);
            _onlineButton = new ToolStripButton("&Online") { CheckOnClick = true, Checked = true };
            var copyOptionsButton = new ToolStripDropDownButton("Copy O&ptions");
            AddOption(copyOptionsButton, "&Excel Format", () => CopyInExcelFormat, value => CopyInExcelFormat = value);
            AddOption(copyOptionsButton, "&Dynamic Data", () => CopyDataAsDynamic, value => CopyDataAsDynamic = value);
            AddOption(copyOptionsButton, "&RTD-Friendly Format", () => UseRtdFriendlyFormat, value => UseRtdFriendlyFormat = value);
            var toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            toolStrip.Items.Add(_onlineButton);
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add("&Save...", null, (sender, e) => Save());
            toolStrip.Items.Add("Op&en...", null, (sender, e) => Open());
            toolStrip.Items.Add(new ToolStripSeparator());
            toolStrip.Items.Add(copyOptionsButton);
            Controls.Add(_listView);
            Controls.Add(toolStrip);

            _onlineButton.CheckedChanged += (sender, e) => Online = _onlineButton.Checked;
            _listView.ContextMenuStrip.Opening += rowContextMenuStrip_Opening;
            _listView.KeyDown += (sender, e) =>
            {
                if (e.Control && e.KeyCode == Keys.C)
                    Copy(SelectedRows);
            };
            DataRowDefinitionCollection.CollectionChanged += DataRowDefinitionCollection_CollectionChanged;
        }

        public event EventHandler CopyDataAsDynamicChanged;

        public event EventHandler CopyInExcelFormatChanged;

        public event EventHandler UseRtdFriendlyFormatChanged;

        /// <summary>
        /// Asks for the parameters of reading a row's point, at each read.
        /// </summary>
        public event EventHandler<ParametersNeededEventArgs> ReadParametersNeeded;

        /// <summary>
        /// Asks for the parameters of writing a row's point, at each write.
        /// </summary>
        public event EventHandler<ParametersNeededEventArgs> WriteParametersNeeded;

        /// <summary>
        /// Asks for the items that follow the view's own in a row's menu.
        /// </summary>
        public event EventHandler<FunctionEventArgs<PointDataRowDefinition, IEnumerable<ToolStripItem>>> CreateRowContextMenuItems;

        /// <summary>
        /// The rows shown, in their order.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        public PointDataRowDefinitionCollection DataRowDefinitionCollection { get; } = new PointDataRowDefinitionCollection();

        /// <summary>
        /// The connectivity that subscribes, reads and writes the points; changing it while online
        /// subscribes the rows again through the new one.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        [Browsable(false)]
        public IConnectivity Connectivity
        {
            get { return _connectivity; }
            set
            {
                if (value == _connectivity)
                    return;
                _connectivity = value;
                UpdateSubscriptions();
            }
        }

        /// <summary>
        /// Whether the rows' points are subscribed.
        /// </summary>
        [DefaultValue(true)]
        public bool Online
        {
            get { return _online; }
            set
            {
                if (value == _online)
                    return;
                _online = value;
                _onlineButton.Checked = value;
                UpdateSubscriptions();
            }
        }

        /// <summary>
        /// Whether copying gives a formula that gets the live value, instead of the value now.
        /// </summary>
        [DefaultValue(false)]
        public bool CopyDataAsDynamic
        {
            get { return _copyDataAsDynamic; }
            set
            {
                if (value == _copyDataAsDynamic)
                    return;
                _copyDataAsDynamic = value;
                CopyDataAsDynamicChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether copying gives tab-separated columns with a header line, as a spreadsheet pastes them.
        /// </summary>
        [DefaultValue(false)]
        public bool CopyInExcelFormat
        {
            get { return _copyInExcelFormat; }
            set
            {
                if (value == _copyInExcelFormat)
                    return;
                _copyInExcelFormat = value;
                CopyInExcelFormatChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the formula of dynamic data calls the spreadsheet's RTD function.
        /// </summary>
        [DefaultValue(false)]
        public bool UseRtdFriendlyFormat
        {
            get { return _useRtdFriendlyFormat; }
            set
            {
                if (value == _useRtdFriendlyFormat)
                    return;
                _useRtdFriendlyFormat = value;
                UseRtdFriendlyFormatChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [NotNull]
        private Row[] SelectedRows => _listView.SelectedItems.Cast<ListViewItem>().Select(item => (Row)item.Tag).ToArray();

        /// <summary>
        /// Selects the row, and no other.
        /// </summary>
        public void SelectSingleDataRow([NotNull] PointDataRowDefinition dataRow)
        {
            foreach (Row row in _rows)
            {
                row.Item.Selected = row.Definition == dataRow;
                if (row.Item.Selected)
                    _listView.FocusedItem = row.Item;
            }
        }

        public void ScrollToDataRow([NotNull] PointDataRowDefinition dataRow)
        {
            RowOf(dataRow)?.Item.EnsureVisible();
        }

        /// <summary>
        /// Where rows were added or removed since they were last saved or opened, asks whether to
        /// save them, and saves them where the user says so.
        /// </summary>
        /// <returns>False where the user cancels (or does not save after all); true otherwise.</returns>
        public bool SaveIfNeeded()
        {
            if (!_modified)
                return true;
            switch (MessageBox.Show(this, "Save changes to the live data rows?", "Live Point Data", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return Save();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        void ISupportInitialize.BeginInit()
        {
            _initializing = true;
        }

        /// <summary>
        /// The rows are subscribed only at the end of the initialization.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            _initializing = false;
            UpdateSubscriptions();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Row row in _rows)
                    Unsubscribe(row);
            }
            base.Dispose(disposing);
        }

        [CanBeNull]
        private Row RowOf([NotNull] PointDataRowDefinition dataRow)
        {
            return _rows.FirstOrDefault(row => row.Definition == dataRow);
        }

        private void DataRowDefinitionCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _modified = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                        AddRow(e.NewStartingIndex + i, (PointDataRowDefinition)e.NewItems[i]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveRow(_rows[e.OldStartingIndex]);
                    break;
                default:
                    foreach (Row row in _rows.ToArray())
                        RemoveRow(row);
                    for (var i = 0; i < DataRowDefinitionCollection.Count; i++)
                        AddRow(i, DataRowDefinitionCollection[i]);
                    break;
            }
        }

        private void AddRow(int index, [NotNull] PointDataRowDefinition definition)
        {
            var row = new Row(definition);
            _rows.Insert(index, row);
            _listView.Items.Insert(index, row.Item);
            if (_online && !_initializing)
                Subscribe(row);
        }

        private void RemoveRow([NotNull] Row row)
        {
            Unsubscribe(row);
            _rows.Remove(row);
            _listView.Items.Remove(row.Item);
        }

        private void UpdateSubscriptions()
        {
            foreach (Row row in _rows)
            {
                Unsubscribe(row);
                if (_online && !_initializing)
                    Subscribe(row);
            }
        }

        private void Subscribe([NotNull] Row row)
        {
            if (_connectivity == null)
                return;
            try
            {
                var service = _connectivity.GetService(typeof(ISubscribePointService)) as ISubscribePointService;
                PointSourceDescriptor source = row.Definition.SourceDescriptor;
                row.Subscription = service?.SubscribePoint(source.Point, source.Parameters, (sender, e) =>
                {
                    if (e.Exception != null)
                        ShowError(row, e.Exception);
                    else
                        ShowValue(row, e.Value, e.Timestamp, e.Status);
                });
                if (row.Subscription == null)
                    ShowStatus(row, "The connectivity does not subscribe this point.", true);
            }
            catch (Exception exception)
            {
                ShowError(row, exception);
            }
        }

        private static void Unsubscribe([NotNull] Row row)
        {
            row.Subscription?.Dispose();
            row.Subscription = null;
        }

        private void rowContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            var contextMenuStrip = (ContextMenuStrip)sender;
            contextMenuStrip.Items.Clear();
            Row[] rows = SelectedRows;
            if (rows.Length == 0)
            {
                e.Cancel = true;
                return;
            }
            contextMenuStrip.Items.Add("&Read", null, (o, args) => Array.ForEach(rows, Read));
            contextMenuStrip.Items.Add("&Write...", null, (o, args) => Write(rows[0])).Enabled = rows.Length == 1;
            contextMenuStrip.Items.Add("&Copy", null, (o, args) => Copy(rows));
            contextMenuStrip.Items.Add("Re&move", null, (o, args) => Array.ForEach(rows, row => DataRowDefinitionCollection.Remove(row.Definition)));
            IEnumerable<ToolStripItem> items = FunctionEventArgs.Invoke(this, CreateRowContextMenuItems, rows[0].Definition);
            contextMenuStrip.Items.AddRange(items?.ToArray() ?? new ToolStripItem[0]);
        }

        /// <summary>
        /// Reads the row's point, and shows its value or the error.
        /// </summary>
        private void Read([NotNull] Row row)
        {
            try
            {
                var service = _connectivity?.GetService(typeof(IReadPointService)) as IReadPointService
                    ?? throw new NotSupportedException("The connectivity does not read points.");
                var e = new ParametersNeededEventArgs(row.Definition.SourceDescriptor);
                ReadParametersNeeded?.Invoke(this, e);
                ShowValue(row, service.ReadPoint(row.Definition.SourceDescriptor.Point, e.Parameters), DateTime.UtcNow, "Read");
            }
            catch (Exception exception)
            {
                ShowError(row, exception);
            }
        }

        /// <summary>
        /// Asks for a value and writes it into the row's point; the error is shown in the row. The
        /// text is converted to the type of the last value where it has one that text converts to.
        /// </summary>
        private void Write([NotNull] Row row)
        {
            string text = AskValue("Value to write into " + row.Item.Text + ":", Convert.ToString(row.LastValue, CultureInfo.CurrentCulture));
            if (text == null)
                return;
            try
            {
                object value = row.LastValue is IConvertible && !(row.LastValue is string)
                    ? Convert.ChangeType(text, row.LastValue.GetType(), CultureInfo.CurrentCulture)
                    : text;
                var service = _connectivity?.GetService(typeof(IWritePointService)) as IWritePointService
                    ?? throw new NotSupportedException("The connectivity does not write points.");
                var e = new ParametersNeededEventArgs(row.Definition.SourceDescriptor);
                WriteParametersNeeded?.Invoke(this, e);
                service.WritePoint(row.Definition.SourceDescriptor.Point, e.Parameters, value);
                ShowStatus(row, "Written", false);
            }
            catch (Exception exception)
            {
                ShowStatus(row, exception.Message, true);
            }
        }

        private void Copy([NotNull] Row[] rows)
        {
            if (rows.Length == 0)
                return;
            string[] header = CopyDataAsDynamic
                ? new[] { _listView.Columns[0].Text, _listView.Columns[1].Text }
                : _listView.Columns.Cast<ColumnHeader>().Select(column => column.Text).ToArray();
            IEnumerable<string[]> lines = rows.Select(row => CopyDataAsDynamic
                ? new[] { row.Item.Text, Formula(row.Definition.SourceDescriptor.Point) }
                : row.Item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(subItem => subItem.Text).ToArray());
            Clipboard.SetText(CopyInExcelFormat
                ? string.Join("\r\n", new[] { header }.Concat(lines).Select(cells => string.Join("\t", cells)))
                : string.Join("\r\n", lines.Select(cells => cells[0] + ": " + string.Join("  ", cells.Skip(1).Where(cell => cell.Length != 0)))));
        }

        /// <returns>The formula that gets the point's live value from the spreadsheet add-in.</returns>
        [NotNull]
        private string Formula([NotNull] object point)
        {
            string arguments = string.Join(",", point.GetType().GetProperties()
                .Where(property => property.CanRead && property.CanWrite)
                .Select(property => "\"" + Convert.ToString(property.GetValue(point), CultureInfo.InvariantCulture)?.Replace("\"", "\"\"") + "\""));
            return UseRtdFriendlyFormat ? $"=RTD(\"{AddInName}\",,{arguments})" : $"={AddInName}({arguments})";
        }

        /// <returns>True where the rows were saved.</returns>
        private bool Save()
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = "xml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return false;
                try
                {
                    PointDataRowsFile.Save(dialog.FileName, DataRowDefinitionCollection);
                }
                catch (Exception exception)
                {
                    ErrorBox.ShowText("Save", exception.Message);
                    return false;
                }
                _modified = false;
                return true;
            }
        }

        /// <summary>
        /// Replaces the rows by those of a file, once the rows shown are saved where needed.
        /// </summary>
        private void Open()
        {
            if (!SaveIfNeeded())
                return;
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    List<PointDataRowDefinition> rows = PointDataRowsFile.Load(dialog.FileName);
                    DataRowDefinitionCollection.Clear();
                    DataRowDefinitionCollection.AddRange(rows);
                    _modified = false;
                }
                catch (Exception exception)
                {
                    ErrorBox.ShowText("Open", exception.Message);
                }
            }
        }

        /// <returns>The text entered, or null where the user cancels.</returns>
        [CanBeNull]
        private string AskValue([NotNull] string prompt, [NotNull] string text)
        {
            using (var form = new Form())
            {
                form.Text = "Write";
                form.ClientSize = new Size(480, 100);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                var textBox = new TextBox { Text = text, Location = new Point(12, 36), Size = new Size(456, 20) };
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(312, 66), Size = new Size(75, 23) };
                var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 66), Size = new Size(75, 23) };
                form.Controls.Add(new Label { Text = prompt, AutoEllipsis = true, Location = new Point(12, 12), Size = new Size(456, 20) });
                form.Controls.Add(textBox);
                form.Controls.Add(okButton);
                form.Controls.Add(cancelButton);
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                return form.ShowDialog(this) == DialogResult.OK ? textBox.Text : null;
            }
        }

        private static void ShowValue([NotNull] Row row, [CanBeNull] object value, DateTime timestamp, [CanBeNull] string status)
        {
            row.LastValue = value;
            row.Item.SubItems[1].Text = Convert.ToString(value, CultureInfo.CurrentCulture);
            row.Item.SubItems[2].Text = timestamp == default ? "" : timestamp.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.CurrentCulture);
            ShowStatus(row, status ?? "", false);
        }

        /// <summary>
        /// Shows that the row has no value, and why.
        /// </summary>
        private static void ShowError([NotNull] Row row, [NotNull] Exception exception)
        {
            row.Item.SubItems[1].Text = "";
            row.Item.SubItems[2].Text = "";
            ShowStatus(row, exception.Message, true);
        }

        private static void ShowStatus([NotNull] Row row, [NotNull] string status, bool isError)
        {
            row.Item.SubItems[3].Text = status;
            row.Item.ForeColor = isError ? Color.Red : SystemColors.WindowText;
        }

        private static void AddOption([NotNull] ToolStripDropDownItem dropDownItem, [NotNull] string text, [NotNull] Func<bool> getValue, [NotNull] Action<bool> setValue)
        {
            var item = new ToolStripMenuItem(text);
            dropDownItem.DropDownOpening += (sender, e) => item.Checked = getValue();
            item.Click += (sender, e) => setValue(!getValue());
            dropDownItem.DropDownItems.Add(item);
        }

        /// <summary>
        /// A row shown: its item in the list, and its subscription while online.
        /// </summary>
        private sealed class Row
        {
            public Row([NotNull] PointDataRowDefinition definition)
            {
                Definition = definition;
                Item = new ListViewItem(new[] { definition.SourceDescriptor.Point.ToString(), "", "", "" }) { Tag = this };
            }

            [NotNull]
            public PointDataRowDefinition Definition { get; }

            [NotNull]
            public ListViewItem Item { get; }

            [CanBeNull]
            public IDisposable Subscription { get; set; }

            /// <summary>
            /// The last value read or received; its type is the type of the values written.
            /// </summary>
            [CanBeNull]
            public object LastValue { get; set; }
        }
    }
}
