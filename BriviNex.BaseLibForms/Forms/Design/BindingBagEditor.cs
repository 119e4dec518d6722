/*
 * Edits a list of bindings in a modal dialog. EditBindingBag loads a bag's bindings into the list
 * box, stores the object, container and target flag that AddBinding later reads, and shows the
 * dialog. On OK it builds a new bag from whatever the list holds, and on Cancel it returns null.
 * Selecting a list item puts it in the property grid. Editing it there stores the item again, so
 * its text is redrawn.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.LiveBinding;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// A modal dialog that edits the bindings that a binding extender gives an object: a list of
    /// the bindings, and the properties of the selected one.
    /// </summary>
    public class BindingBagEditor : Form
    {
        [NotNull] private readonly ListBox _listBox = new ListBox { IntegralHeight = false, FormattingEnabled = true };
        [NotNull] private readonly PropertyGrid _propertyGrid = new PropertyGrid { HelpVisible = false, ToolbarVisible = false };
        [CanBeNull] private IContainer _container;
        [CanBeNull] private object _component;
        private bool _setTarget;

        public BindingBagEditor()
        {
            Text = "Live Bindings";
            ClientSize = new Size(560, 360);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var addButton = new Button { Text = "&Add", Size = new Size(75, 23) };
            var removeButton = new Button { Text = "&Remove", Size = new Size(75, 23) };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23) };
            Controls.AddRange(new Control[] { _listBox, _propertyGrid, addButton, removeButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // The list box text comes from Describe, and the cast means every item put in the list
            // must be an IAbstractBinding.
            _listBox.Format += (sender, e) => e.Value = Describe((IAbstractBinding)e.ListItem);
            _listBox.SelectedIndexChanged += (sender, e) => _propertyGrid.SelectedObject = _listBox.SelectedItem;
            // Putting the same item back at its index makes the list box format it again, so its
            // text follows edits such as a new target.
            _propertyGrid.PropertyValueChanged += (sender, e) => _listBox.Items[_listBox.SelectedIndex] = _listBox.SelectedItem;
            addButton.Click += (sender, e) => AddBinding();
            removeButton.Click += (sender, e) => RemoveBinding();
            Layout += (sender, e) =>
            {
                // With the starting 560 by 360 client size, the list is (560 - 36) * 2 / 5 = 209
                // wide and height is 307. The list is 278 high, with its buttons at y 296. The
                // grid starts at x 233 and is 315 wide, so the gaps are 12 + 209 + 12 + 315 + 12 =
                // 560.
                int listWidth = (ClientSize.Width - 36) * 2 / 5, height = ClientSize.Height - 53;
                _listBox.SetBounds(12, 12, listWidth, height - 29);
                addButton.Location = new Point(12, 12 + height - 23);
                removeButton.Location = new Point(93, 12 + height - 23);
                _propertyGrid.SetBounds(24 + listWidth, 12, ClientSize.Width - 36 - listWidth, height);
                okButton.Location = new Point(ClientSize.Width - 168, ClientSize.Height - 35);
                cancelButton.Location = new Point(ClientSize.Width - 87, ClientSize.Height - 35);
            };
        }

        /// <summary>
        /// The bindings listed.
        /// </summary>
        [NotNull, ItemNotNull]
        public IAbstractBinding[] Bindings => _listBox.Items.Cast<IAbstractBinding>().ToArray();

        /// <summary>
        /// Shows the dialog on the bindings of the bag. The bindings added are point bindings, put
        /// in the container.
        /// </summary>
        /// <param name="component">The object that the bindings are given to.</param>
        /// <param name="setTarget">Whether the bindings added target the object.</param>
        /// <returns>A bag of the bindings listed on OK; null on Cancel.</returns>
        [CanBeNull]
        public BindingBag EditBindingBag([CanBeNull] IWin32Window owner, [CanBeNull] object component, [CanBeNull] IContainer container,
            [CanBeNull] BindingBag bindingBag, bool setTarget)
        {
            _component = component;
            _container = container;
            _setTarget = setTarget;
            _listBox.Items.Clear();
            // A null bag gives an empty list. The list holds the bag's binding objects themselves,
            // so edits made in the grid stay on them even when Cancel makes the method return
            // null.
            _listBox.Items.AddRange(bindingBag?.Bindings.Cast<object>().ToArray() ?? new object[0]);
            if (_listBox.Items.Count > 0)
                _listBox.SelectedIndex = 0;
            // Bindings takes a snapshot of the list as it stands when the dialog closes.
            return ShowDialog(owner) == DialogResult.OK ? new BindingBag(Bindings) : null;
        }

        /// <returns>E.g. "pointBinding1 (textBox1.Text)": the binding's name (or type) and its target.</returns>
        [NotNull]
        private static string Describe([NotNull] IAbstractBinding binding)
        {
            // A binding that is not sited shows its type name. A binding with no target component
            // shows only that name, without the part in brackets.
            string name = (binding as IComponent)?.Site?.Name ?? binding.GetType().Name;
            object target = binding.ValueTarget.TargetComponent;
            string targetName = (target as IComponent)?.Site?.Name ?? target?.GetType().Name;
            return targetName == null ? name : $"{name} ({targetName}.{binding.ValueTarget.TargetPath})";
        }

        private void AddBinding()
        {
            var binding = new PointBinding();
            if (_setTarget)
                binding.ValueTarget.TargetComponent = _component;
            _container?.Add(binding);
            // Add returns the new item's index, and selecting it shows the new binding in the grid
            // through SelectedIndexChanged.
            _listBox.SelectedIndex = _listBox.Items.Add(binding);
        }

        private void RemoveBinding()
        {
            int index = _listBox.SelectedIndex;
            if (index < 0)
                return;
            _listBox.Items.RemoveAt(index);
            // Removing index 2 of 3 items leaves 2 and selects Min(2, 1) = 1, the new last item.
            // Removing index 0 selects the item that moved up into 0.
            _listBox.SelectedIndex = _listBox.Items.Count > 0 ? System.Math.Min(index, _listBox.Items.Count - 1) : -1;
            // When the list is empty, the grid is cleared explicitly so that it no longer shows
            // the removed binding.
            if (_listBox.Items.Count == 0)
                _propertyGrid.SelectedObject = null;
        }
    }
}
