using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// The window of the dialogs that choose an element of an OPC Classic server from a list (a
    /// property, a category, a condition, an attribute), optionally of what is chosen above the
    /// list (a category); the server's error, where it has one, shows below the list.
    /// </summary>
    internal class ElementListForm : Form
    {
        [NotNull] private readonly Panel _choicePanel;
        [NotNull] private readonly Label _choiceLabel;
        [NotNull] private readonly ComboBox _choiceComboBox;
        [NotNull] private readonly ListView _listView;
        [NotNull] private readonly Label _errorLabel;
        [NotNull] private readonly Button _okButton;

        /// <param name="text">The caption.</param>
        /// <param name="columns">The headers of the list's columns.</param>
        public ElementListForm([NotNull] string text, [NotNull] params string[] columns)
        {
            Text = text;
            ClientSize = new Size(540, 320);
            StartPosition = FormStartPosition.CenterParent;
            _choiceComboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            _choiceLabel = new Label { Dock = DockStyle.Left, Width = 70, TextAlign = ContentAlignment.MiddleLeft };
            _choicePanel = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(3), Visible = false };
            _choicePanel.Controls.Add(_choiceComboBox);
            _choicePanel.Controls.Add(_choiceLabel);
            _listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            foreach (string column in columns)
                _listView.Columns.Add(column);
            _listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            Controls.Add(_listView);
            Controls.Add(_choicePanel);
            _okButton = ChooseFormButtons.Add(this, out _errorLabel);

            _listView.SelectedIndexChanged += (sender, e) => FollowSelection();
            _listView.DoubleClick += (sender, e) =>
            {
                if (_okButton.Enabled)
                    _okButton.PerformClick();
            };
        }

        /// <summary>
        /// Whether several rows may be chosen; <see cref="SelectedElement"/> is the first of them.
        /// </summary>
        public bool MultiSelect
        {
            get => _listView.MultiSelect;
            set => _listView.MultiSelect = value;
        }

        /// <summary>
        /// The element of the row chosen; null where none is.
        /// </summary>
        [CanBeNull]
        public object SelectedElement => _listView.SelectedItems.Count == 0 ? null : _listView.SelectedItems[0].Tag;

        /// <summary>
        /// What is chosen above the list; null where nothing is.
        /// </summary>
        [CanBeNull]
        public object Choice => _choiceComboBox.SelectedItem;

        /// <summary>
        /// Shows a choice above the list, e.g. of a category, and lists the elements of what is
        /// chosen each time the choice changes.
        /// </summary>
        /// <param name="isChosen">Tells what is chosen at first; the first is where nothing is.</param>
        public void ShowChoice<T>([NotNull] string label, [NotNull] Func<IEnumerable<T>> listChoices, [NotNull] Func<T, bool> isChosen, [NotNull] Action<T> listElements)
        {
            _choiceLabel.Text = label;
            _choicePanel.Visible = true;
            _choiceComboBox.SelectedIndexChanged += (sender, e) => listElements((T)_choiceComboBox.SelectedItem);
            Try(() =>
            {
                T[] choices = listChoices().ToArray();
                _choiceComboBox.Items.AddRange(choices.Cast<object>().ToArray());
                if (choices.Length != 0)
                    _choiceComboBox.SelectedIndex = Math.Max(0, Array.FindIndex(choices, choice => isChosen(choice)));
            });
        }

        /// <summary>
        /// Lists the elements, each in a row of the texts of its columns, and selects those that
        /// <paramref name="isSelected"/> tells; or shows why they can't be listed.
        /// </summary>
        public void List<T>([NotNull] Func<IEnumerable<T>> listElements, [NotNull] Func<T, string[]> texts, [NotNull] Func<T, bool> isSelected)
        {
            _listView.Items.Clear();
            _errorLabel.Text = "";
            Try(() =>
            {
                foreach (T element in listElements())
                    _listView.Items.Add(new ListViewItem(texts(element)) { Tag = element }).Selected = isSelected(element);
            });
            _listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            // Mono's ListView raises no SelectedIndexChanged when it is cleared.
            FollowSelection();
        }

        /// <summary>
        /// OK follows the list's selection.
        /// </summary>
        private void FollowSelection()
        {
            _okButton.Enabled = _listView.SelectedItems.Count != 0;
        }

        /// <summary>
        /// Shows an error below the list.
        /// </summary>
        public void ShowError([NotNull] string message)
        {
            _errorLabel.Text = message;
        }

        private void Try([NotNull] Action action)
        {
            try
            {
                action();
            }
            catch (COMException exception)
            {
                ShowError(exception.Message);
            }
        }
    }
}
