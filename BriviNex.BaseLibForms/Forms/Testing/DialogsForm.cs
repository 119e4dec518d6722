using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Testing
{
    /// <summary>
    /// Tries dialogs out: it lists dialog types, makes the one chosen and shows its properties to
    /// be set, shows it, and then shows the dialog's result and properties.
    /// </summary>
    public class DialogsForm : Form
    {
        [NotNull] private readonly ListBox _typesListBox;
        [NotNull] private readonly PropertyGrid _propertyGrid;
        [NotNull] private readonly Label _resultLabel;

        public DialogsForm()
        {
            Text = "Dialogs";
            ClientSize = new Size(640, 400);
            _typesListBox = new ListBox { Dock = DockStyle.Left, Width = 240, DisplayMember = nameof(Type.Name) };
            _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            _resultLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            var showButton = new Button { Text = "&Show", Dock = DockStyle.Left };
            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottomPanel.Controls.Add(_resultLabel);
            bottomPanel.Controls.Add(showButton);
            Controls.Add(_propertyGrid);
            Controls.Add(_typesListBox);
            Controls.Add(bottomPanel);
            AcceptButton = showButton;
            showButton.Click += (sender, e) => ShowChosenDialog();
            _typesListBox.DoubleClick += (sender, e) => ShowChosenDialog();
            _typesListBox.SelectedIndexChanged += (sender, e) =>
                _propertyGrid.SelectedObject = _typesListBox.SelectedItem is Type type ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// The dialog types to list.
        /// </summary>
        [NotNull]
        public Collection<Type> Types { get; } = new Collection<Type>();

        /// <summary>
        /// The dialog types of an assembly that can be made and shown: its public, non-abstract
        /// common dialogs with a public parameterless constructor.
        /// </summary>
        [NotNull]
        public static IEnumerable<Type> GetConcreteDialogTypes([NotNull] Assembly assembly)
        {
            return assembly.GetExportedTypes()
                .Where(type => typeof(CommonDialog).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(type => type.FullName, StringComparer.Ordinal);
        }

        protected override void OnLoad(EventArgs e)
        {
            _typesListBox.Items.AddRange(Types.Cast<object>().ToArray());
            if (_typesListBox.Items.Count != 0)
                _typesListBox.SelectedIndex = 0;
            base.OnLoad(e);
        }

        private void ShowChosenDialog()
        {
            if (!(_propertyGrid.SelectedObject is CommonDialog dialog))
                return;
            DialogResult result = dialog.ShowDialog(this);
            _resultLabel.Text = dialog.GetType().Name + ": " + result;
            _propertyGrid.Refresh();
        }
    }
}
