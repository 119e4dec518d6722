using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;

namespace BriviNex.BaseLib.Forms.Connectivity
{
    /// <summary>
    /// Edits one point of a connectivity: the type of the point, among those that the connectivity
    /// offers, the point's fields as text, and a tree of the connectivity's points to choose from.
    /// </summary>
    public class PointEditorControl : UserControl
    {
        private const string SettingsElementName = "PointEditorControl.Point";

        [NotNull] private readonly ComboBox _pointTypeComboBox;
        [NotNull] private readonly TableLayoutPanel _fieldsPanel;
        [NotNull] private readonly PointBrowseControl _browseTreeView;
        [NotNull] private readonly Label _errorLabel;
        [NotNull] private readonly Dictionary<PropertyInfo, TextBox> _fieldTextBoxes = new Dictionary<PropertyInfo, TextBox>();
        [CanBeNull] private IConnectivity _connectivity;
        [CanBeNull] private object _point;
        [CanBeNull] private ToolStripItem _acceptMenuItem;

        public PointEditorControl()
        {
            Size = new Size(360, 400);
            _pointTypeComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = nameof(Type.Name) };
            _fieldsPanel = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(0, 3, 0, 3) };
            _errorLabel = new Label { Dock = DockStyle.Top, AutoSize = true, ForeColor = Color.Red };
            _fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _browseTreeView = new PointBrowseControl { Dock = DockStyle.Fill, ContextMenuStrip = new ContextMenuStrip() };
            Controls.Add(_browseTreeView);
            Controls.Add(_errorLabel);
            Controls.Add(_fieldsPanel);
            Controls.Add(_pointTypeComboBox);

            _pointTypeComboBox.SelectedIndexChanged += (sender, e) =>
            {
                if (_pointTypeComboBox.SelectedItem is Type type && type != PointType)
                    Point = Activator.CreateInstance(type);
            };
            _browseTreeView.AfterSelect += (sender, e) =>
            {
                object point = _browseTreeView.SelectedPoint;
                if (point != null)
                    Point = point;
            };
            _browseTreeView.NodeMouseDoubleClick += (sender, e) => AcceptSelectedPoint();
            _browseTreeView.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    AcceptSelectedPoint();
            };
            _browseTreeView.ContextMenuStrip.Opening += browseContextMenuStrip_Opening;
        }

        /// <summary>
        /// Asks for the menu item that accepts the point, shown first in the browse menu.
        /// </summary>
        public event EventHandler<FunctionEventArgs<ToolStripItem>> CreateAcceptMenuItem;

        /// <summary>
        /// Asks for the menu items of a browsed node, given by its path from the top down.
        /// </summary>
        public event EventHandler<FunctionEventArgs<IEnumerable<object>, IEnumerable<ToolStripItem>>> CreateBrowseCommandMenuItems;

        /// <summary>
        /// Raised when the type of the point changes.
        /// </summary>
        public event PropertyChangedEventHandler PointTypeChanged;

        /// <summary>
        /// Raised when the user accepts a browsed point (double-click or Enter).
        /// </summary>
        public event EventHandler PressAccept;

        /// <summary>
        /// The connectivity whose point is edited; its browse service gives the point types and the
        /// browse tree.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public IConnectivity Connectivity
        {
            get { return _connectivity; }
            set
            {
                if (value == _connectivity)
                    return;
                _connectivity = value;
                var browsePointService = value?.GetService(typeof(IBrowsePointService)) as IBrowsePointService;
                Type[] pointTypes = browsePointService?.PointTypes.ToArray() ?? Type.EmptyTypes;
                _pointTypeComboBox.Items.Clear();
                _pointTypeComboBox.Items.AddRange(pointTypes.Cast<object>().ToArray());
                _browseTreeView.BrowsePointService = browsePointService;
                Point = pointTypes.Contains(PointType) ? _point
                    : pointTypes.Length == 0 ? null : Activator.CreateInstance(pointTypes[0]);
            }
        }

        /// <summary>
        /// The point edited. Its fields are shown for editing; <see cref="UpdatePoint"/> writes the
        /// edited fields into it.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Point
        {
            get { return _point; }
            set
            {
                Type oldPointType = PointType;
                _point = value;
                if (PointType != oldPointType)
                {
                    ShowFields();
                    _pointTypeComboBox.SelectedItem = PointType;
                }
                foreach (KeyValuePair<PropertyInfo, TextBox> pair in _fieldTextBoxes)
                    pair.Value.Text = pair.Key.GetValue(value)?.ToString() ?? "";
                _errorLabel.Text = "";
                if (PointType != oldPointType)
                    PointTypeChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PointType)));
            }
        }

        /// <summary>
        /// The type of the point edited, or null where there is none.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public Type PointType => _point?.GetType();

        /// <summary>
        /// Writes into the point the fields whose text was changed and is valid.
        /// </summary>
        public void UpdatePoint()
        {
            foreach (KeyValuePair<PropertyInfo, TextBox> pair in _fieldTextBoxes)
            {
                if (pair.Value.Text != (pair.Key.GetValue(_point)?.ToString() ?? "") && TryParseField(pair.Key, pair.Value.Text, out object value, out _))
                    pair.Key.SetValue(_point, value);
            }
        }

        /// <summary>
        /// Reads the settings that <see cref="SaveUserSettings"/> wrote: the point type, and the
        /// text of the fields, which are then written into the point.
        /// </summary>
        public void LoadUserSettings([NotNull] XmlReader xmlReader)
        {
            if (!xmlReader.IsStartElement(SettingsElementName))
                return;
            Type pointType = _pointTypeComboBox.Items.Cast<Type>().FirstOrDefault(type => type.FullName == xmlReader.GetAttribute("PointType"));
            if (pointType != null && pointType != PointType)
                Point = Activator.CreateInstance(pointType);
            bool isEmptyElement = xmlReader.IsEmptyElement;
            xmlReader.ReadStartElement();
            if (isEmptyElement)
                return;
            while (xmlReader.IsStartElement())
            {
                string name = xmlReader.Name;
                string text = xmlReader.ReadElementContentAsString();
                TextBox textBox = _fieldTextBoxes.FirstOrDefault(pair => pair.Key.Name == name).Value;
                if (textBox != null)
                    textBox.Text = text;
            }
            xmlReader.ReadEndElement();
            UpdatePoint();
        }

        /// <summary>
        /// Writes the point type and the text of the fields as one element.
        /// </summary>
        public void SaveUserSettings([NotNull] XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(SettingsElementName);
            xmlWriter.WriteAttributeString("PointType", PointType?.FullName ?? "");
            foreach (KeyValuePair<PropertyInfo, TextBox> pair in _fieldTextBoxes)
                xmlWriter.WriteElementString(pair.Key.Name, pair.Value.Text);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Shows a label and a text box for each public read-write property of the point type.
        /// </summary>
        private void ShowFields()
        {
            _fieldsPanel.SuspendLayout();
            _fieldsPanel.Controls.Clear();
            _fieldTextBoxes.Clear();
            if (PointType != null)
            {
                foreach (PropertyInfo property in PointType.GetProperties().Where(property => property.CanRead && property.CanWrite))
                {
                    var textBox = new TextBox { Dock = DockStyle.Fill };
                    textBox.Validating += (sender, e) =>
                    {
                        // The error of the field is shown below the fields until it is mended.
                        e.Cancel = !TryParseField(property, textBox.Text, out _, out string error);
                        if (e.Cancel || _errorLabel.Tag == textBox)
                        {
                            _errorLabel.Text = error;
                            _errorLabel.Tag = e.Cancel ? textBox : null;
                        }
                    };
                    _fieldsPanel.RowCount = _fieldTextBoxes.Count + 1;
                    _fieldsPanel.Controls.Add(new Label { Text = property.Name, AutoSize = true, Anchor = AnchorStyles.Left }, 0, _fieldTextBoxes.Count);
                    _fieldsPanel.Controls.Add(textBox, 1, _fieldTextBoxes.Count);
                    _fieldTextBoxes.Add(property, textBox);
                }
            }
            _fieldsPanel.ResumeLayout();
        }

        /// <summary>
        /// Makes the value of a field from its text: through the TypeConverter of the field's type, or
        /// its constructor or conversion from a string.
        /// </summary>
        internal static bool TryParseField([NotNull] PropertyInfo property, [NotNull] string text, out object value, out string error)
        {
            value = null;
            error = "";
            if (text.Trim().Length == 0)
            {
                error = $"Enter the {property.Name}.";
                return false;
            }
            Type type = property.PropertyType;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            MethodBase parse = type.GetConstructor(new[] { typeof(string) }) ?? (MethodBase)type.GetMethod("op_Implicit", new[] { typeof(string) });
            try
            {
                value = type == typeof(string) ? text
                    : converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(text)
                    : parse is ConstructorInfo constructor ? constructor.Invoke(new object[] { text })
                    : parse?.Invoke(null, new object[] { text })
                    ?? throw new FormatException($"The {property.Name} can't be entered as text.");
                return true;
            }
            catch (Exception exception) when (exception is FormatException || exception is TargetInvocationException || exception is NotSupportedException)
            {
                error = (exception.InnerException ?? exception).Message;
                return false;
            }
        }

        /// <summary>
        /// The menu of a browsed node: the accept item, then the items for the node's path.
        /// </summary>
        private void browseContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            var contextMenuStrip = (ContextMenuStrip)sender;
            contextMenuStrip.Items.Clear();
            TreeNode treeNode = _browseTreeView.SelectedNode;
            if (treeNode?.Tag != null)
            {
                // The accept item is asked for once, and kept.
                if (_acceptMenuItem == null)
                    _acceptMenuItem = FunctionEventArgs.Invoke(this, CreateAcceptMenuItem);
                if (_acceptMenuItem != null && _browseTreeView.SelectedPoint != null)
                    contextMenuStrip.Items.Add(_acceptMenuItem);
                IEnumerable<ToolStripItem> items = FunctionEventArgs.Invoke(this, CreateBrowseCommandMenuItems,
                    (IEnumerable<object>)PointBrowseControl.GetNodePath(treeNode));
                contextMenuStrip.Items.AddRange(items?.ToArray() ?? new ToolStripItem[0]);
            }
            e.Cancel = contextMenuStrip.Items.Count == 0;
        }

        private void AcceptSelectedPoint()
        {
            if (_browseTreeView.SelectedPoint != null)
                PressAccept?.Invoke(this, EventArgs.Empty);
        }
    }
}
