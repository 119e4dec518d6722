using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Instrumentation;
using BriviNex.BaseLib.Reflection.Extensions;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Records the raises of the events of an object: a list of the records, newest last, above a
    /// property grid of the selected record's arguments. The list's context menu tells which events
    /// are recorded.
    /// </summary>
    public class EventsPropertyGridPanel : UserControl
    {
        [NotNull] private readonly SplitContainer _splitContainer;
        [NotNull] private readonly ListView _listView;
        [NotNull] private readonly Label _signatureLabel;
        [NotNull] private readonly PropertyGrid _propertyGrid;
        [NotNull] private readonly List<ListViewItem> _records = new List<ListViewItem>();
        [NotNull] private readonly HashSet<string> _disabledEventNames = new HashSet<string>();
        [NotNull] private readonly Dictionary<Image, int> _imageIndexes = new Dictionary<Image, int>();
        [NotNull] private readonly List<KeyValuePair<EventInfo, Delegate>> _handlers = new List<KeyValuePair<EventInfo, Delegate>>();
        [CanBeNull] private object _thisInstance;
        private int? _pendingSplitterDistance;

        public EventsPropertyGridPanel()
        {
            Size = new Size(400, 400);
            _listView = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                HeaderStyle = ColumnHeaderStyle.None,
                FullRowSelect = true,
                MultiSelect = false,
                HideSelection = false,
                SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) },
                ContextMenuStrip = new ContextMenuStrip(),
            };
            _listView.Columns.Add("");
            _signatureLabel = new Label { Dock = DockStyle.Top, Height = 20, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
            _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.NoSort };
            _splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Size = Size };
            _splitContainer.SplitterDistance = 200;
            _splitContainer.Panel1.Controls.Add(_listView);
            _splitContainer.Panel2.Controls.Add(_propertyGrid);
            _splitContainer.Panel2.Controls.Add(_signatureLabel);
            Controls.Add(_splitContainer);

            // Room is left for a vertical scroll bar, which Mono does not take out of the client size.
            _listView.Layout += (sender, e) =>
                _listView.Columns[0].Width = Math.Max(50, _listView.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4);
            _listView.SelectedIndexChanged += (sender, e) => ShowArguments(SelectedRecord);
            _listView.ItemActivate += (sender, e) => OpenSelectedRecord();
            _listView.ContextMenuStrip.Opening += contextMenuStrip_Opening;
            _splitContainer.SizeChanged += (sender, e) => ApplyPendingSplitterDistance();
        }

        /// <summary>
        /// The text of a record: {0} is its number from 1, {1} the event's name and {2} the
        /// information text, written as ": " and <see cref="EventInformationFormat"/>, or empty
        /// where there is none.
        /// </summary>
        [NotNull]
        [DefaultValue("#{0} {1}{2}")]
        public string DisplayNameFormat { get; set; } = "#{0} {1}{2}";

        /// <summary>
        /// Writes the information text that <see cref="EventArgumentsToStringConverter"/> gives,
        /// as {0}.
        /// </summary>
        [NotNull]
        [DefaultValue("{0}")]
        public string EventInformationFormat { get; set; } = "{0}";

        /// <summary>
        /// Gives the information text of a record; null (or a null or empty result) for none.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public Func<EventWithArguments, string> EventArgumentsToStringConverter { get; set; }

        /// <summary>
        /// Gives the icon of a record; null (or a null result) for none.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public Func<EventWithArguments, Image> EventValueImageProvider { get; set; }

        /// <summary>
        /// Whether raises of the events that the user disabled are still recorded, grayed, rather
        /// than left out (and their earlier records hidden).
        /// </summary>
        [DefaultValue(false)]
        public bool GrayDisabledItems { get; set; }

        /// <summary>
        /// Shows a record that the user opens (double-click or Enter); its result tells whether it
        /// did. Where it did not, or where there is none, the property grid shows the arguments and
        /// takes the focus.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public Func<EventWithArguments, bool> ShowEventViewer { get; set; }

        /// <summary>
        /// The object whose events are recorded: every public instance event whose delegate returns
        /// nothing. Null for none.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ThisInstance
        {
            get { return _thisInstance; }
            set
            {
                foreach (KeyValuePair<EventInfo, Delegate> pair in _handlers)
                    pair.Key.RemoveEventHandler(_thisInstance, pair.Value);
                _handlers.Clear();
                _thisInstance = value;
                if (value == null)
                    return;
                foreach (EventInfo eventInfo in value.GetType().GetEvents(BindingFlags.Public | BindingFlags.Instance))
                {
                    MethodInfo invoke = eventInfo.EventHandlerType?.GetMethod("Invoke");
                    if (invoke == null || invoke.ReturnType != typeof(void))
                        continue;
                    // handler = (p1, ..., pn) => record(new object[] { p1, ..., pn })
                    ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                    Action<object[]> record = arguments => OnEventRaised(new EventWithArguments(eventInfo, arguments));
                    Delegate handler = Expression.Lambda(eventInfo.EventHandlerType,
                        Expression.Invoke(Expression.Constant(record),
                            Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))))),
                        parameters).Compile();
                    eventInfo.AddEventHandler(value, handler);
                    _handlers.Add(new KeyValuePair<EventInfo, Delegate>(eventInfo, handler));
                }
            }
        }

        /// <summary>
        /// How the type names of the arguments are written above the property grid.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        public TypeNameFormatInfo TypeNameFormatInfo { get; } = new TypeNameFormatInfo();

        /// <summary>
        /// The user's settings of the panel, i.e. the splitter's place and the disabled events, as
        /// "SplitterDistance=N;DisabledEvents=Name1,Name2". Setting it brings them back.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string UserSettingsPersistence
        {
            get
            {
                int splitterDistance = _pendingSplitterDistance ?? _splitContainer.SplitterDistance;
                return "SplitterDistance=" + splitterDistance.ToString(CultureInfo.InvariantCulture)
                    + ";DisabledEvents=" + string.Join(",", _disabledEventNames.OrderBy(name => name, StringComparer.Ordinal));
            }
            set
            {
                _disabledEventNames.Clear();
                foreach (string setting in value.Split(';'))
                {
                    string[] nameAndValue = setting.Split(new[] { '=' }, 2);
                    if (nameAndValue.Length != 2)
                        continue;
                    if (nameAndValue[0] == "SplitterDistance" && int.TryParse(nameAndValue[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int distance))
                        _pendingSplitterDistance = distance;
                    else if (nameAndValue[0] == "DisabledEvents")
                        _disabledEventNames.UnionWith(nameAndValue[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                ApplyPendingSplitterDistance();
                ShowRecords();
            }
        }

        [CanBeNull]
        private EventWithArguments SelectedRecord =>
            _listView.SelectedItems.Count == 0 ? null : (EventWithArguments)_listView.SelectedItems[0].Tag;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ThisInstance = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called on the thread that raised the event; records it on the panel's thread.
        /// </summary>
        private void OnEventRaised([NotNull] EventWithArguments eventWithArguments)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired && IsHandleCreated)
                BeginInvoke((Action)(() => AddRecord(eventWithArguments)));
            else
                AddRecord(eventWithArguments);
        }

        private void AddRecord([NotNull] EventWithArguments eventWithArguments)
        {
            if (!GrayDisabledItems && _disabledEventNames.Contains(eventWithArguments.EventInfo.Name))
                return;
            string information = EventArgumentsToStringConverter?.Invoke(eventWithArguments);
            string informationText = string.IsNullOrEmpty(information) ? "" : ": " + string.Format(EventInformationFormat, information);
            var item = new ListViewItem(string.Format(DisplayNameFormat, _records.Count + 1, eventWithArguments.EventInfo.Name, informationText))
            {
                Tag = eventWithArguments,
                ImageIndex = GetImageIndex(EventValueImageProvider?.Invoke(eventWithArguments)),
            };
            _records.Add(item);
            ShowRecord(item);
            item.EnsureVisible();
        }

        private int GetImageIndex([CanBeNull] Image image)
        {
            if (image == null)
                return -1;
            if (!_imageIndexes.TryGetValue(image, out int index))
            {
                index = _listView.SmallImageList.Images.Count;
                _listView.SmallImageList.Images.Add(image);
                _imageIndexes.Add(image, index);
            }
            return index;
        }

        /// <summary>
        /// Lists the record, grayed where its event is disabled; a record of a disabled event is
        /// left out unless <see cref="GrayDisabledItems"/>.
        /// </summary>
        private void ShowRecord([NotNull] ListViewItem item)
        {
            bool enabled = !_disabledEventNames.Contains(((EventWithArguments)item.Tag).EventInfo.Name);
            if (!enabled && !GrayDisabledItems)
                return;
            item.ForeColor = enabled ? _listView.ForeColor : SystemColors.GrayText;
            _listView.Items.Add(item);
        }

        private void ShowRecords()
        {
            _listView.BeginUpdate();
            _listView.Items.Clear();
            foreach (ListViewItem item in _records)
                ShowRecord(item);
            _listView.EndUpdate();
            ShowArguments(SelectedRecord);
        }

        private void ShowArguments([CanBeNull] EventWithArguments eventWithArguments)
        {
            if (eventWithArguments == null)
            {
                _signatureLabel.Text = "";
                _propertyGrid.SelectedObject = null;
                return;
            }
            ParameterInfo[] parameters = eventWithArguments.EventInfo.EventHandlerType.GetMethod("Invoke").GetParameters();
            _signatureLabel.Text = eventWithArguments.EventInfo.Name + "(" + string.Join(", ", parameters.Select((parameter, i) =>
                parameter.Name + ": " + TypeNameFormatInfo.FormatTypeName(eventWithArguments.Arguments[i]?.GetType() ?? parameter.ParameterType))) + ")";
            _propertyGrid.SelectedObject = new ArgumentsTypeDescriptor(parameters, eventWithArguments.Arguments);
        }

        private void OpenSelectedRecord()
        {
            EventWithArguments eventWithArguments = SelectedRecord;
            if (eventWithArguments == null || ShowEventViewer?.Invoke(eventWithArguments) == true)
                return;
            ShowArguments(eventWithArguments);
            _propertyGrid.Focus();
        }

        private void ApplyPendingSplitterDistance()
        {
            if (_pendingSplitterDistance is int distance
                && distance >= _splitContainer.Panel1MinSize
                && distance + _splitContainer.SplitterWidth + _splitContainer.Panel2MinSize <= _splitContainer.Height)
            {
                _pendingSplitterDistance = null;
                _splitContainer.SplitterDistance = distance;
            }
        }

        /// <summary>
        /// Lists the events of <see cref="ThisInstance"/>, each checked where it is recorded.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            ToolStripItemCollection items = _listView.ContextMenuStrip.Items;
            foreach (ToolStripItem item in items.Cast<ToolStripItem>().ToArray())
                item.Dispose();
            foreach (string name in _handlers.Select(pair => pair.Key.Name).OrderBy(name => name, StringComparer.Ordinal))
            {
                var item = new ToolStripMenuItem(name) { Checked = !_disabledEventNames.Contains(name), CheckOnClick = true };
                item.CheckedChanged += (s, a) =>
                {
                    if (item.Checked)
                        _disabledEventNames.Remove(name);
                    else
                        _disabledEventNames.Add(name);
                    ShowRecords();
                };
                items.Add(item);
            }
            e.Cancel = items.Count == 0;
        }

        /// <summary>
        /// Shows the arguments of a raise in the property grid, one expandable property for each
        /// parameter of the event's delegate.
        /// </summary>
        private sealed class ArgumentsTypeDescriptor : CustomTypeDescriptor
        {
            [NotNull] private readonly PropertyDescriptorCollection _properties;

            public ArgumentsTypeDescriptor([NotNull] ParameterInfo[] parameters, [NotNull] object[] arguments)
            {
                _properties = new PropertyDescriptorCollection(parameters
                    .Select((parameter, i) => (PropertyDescriptor)new ArgumentPropertyDescriptor(parameter, arguments[i])).ToArray(), true);
            }

            public override PropertyDescriptorCollection GetProperties() => _properties;

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => _properties;

            public override object GetPropertyOwner(PropertyDescriptor pd) => this;
        }

        private sealed class ArgumentPropertyDescriptor : PropertyDescriptor
        {
            [CanBeNull] private readonly object _value;

            public ArgumentPropertyDescriptor([NotNull] ParameterInfo parameter, [CanBeNull] object value)
                : base(parameter.Name, new Attribute[] { ReadOnlyAttribute.Yes })
            {
                _value = value;
                PropertyType = value?.GetType() ?? parameter.ParameterType;
            }

            public override Type ComponentType => typeof(ArgumentsTypeDescriptor);

            public override bool IsReadOnly => true;

            public override Type PropertyType { get; }

            /// <summary>
            /// The type's own converter, or one that expands the value where the type has none.
            /// </summary>
            public override TypeConverter Converter
            {
                get
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(PropertyType);
                    return converter.GetType() == typeof(TypeConverter) ? new ExpandableObjectConverter() : converter;
                }
            }

            public override object GetValue(object component) => _value;

            public override bool CanResetValue(object component) => false;

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
