/*
 * Lets the user choose, in a fixed-size dialog, between an anonymous identity and a user name with
 * its password. The UserIdentity getter builds a new identity from the radio choice and the text
 * boxes, and the setter loads one into them. UpdateControls runs whenever the user-name choice or
 * the name text changes. It enables the text boxes only for the user-name choice, and it disables
 * OK while that choice has an empty name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.IdentityModel.User;

namespace BriviNex.BaseLib.Forms.IdentityModel
{
    /// <summary>
    /// Lets the user choose who a client is to a server: anonymous, or a user name with its
    /// password.
    /// </summary>
    public class UserIdentityDialog : Form
    {
        [NotNull] private readonly RadioButton _anonymousRadioButton;
        [NotNull] private readonly RadioButton _userNameRadioButton;
        [NotNull] private readonly TextBox _userNameTextBox;
        [NotNull] private readonly TextBox _passwordTextBox;
        [NotNull] private readonly Button _okButton;

        public UserIdentityDialog()
        {
            Text = "User Identity";
            ClientSize = new Size(320, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // The dialog starts anonymous with both text boxes disabled, which is the state
            // UpdateControls would set, so it is not called here.
            _anonymousRadioButton = new RadioButton { Text = "&Anonymous", AutoSize = true, Checked = true };
            _userNameRadioButton = new RadioButton { Text = "&User name and password", AutoSize = true };
            _userNameTextBox = new TextBox { Dock = DockStyle.Fill, Enabled = false };
            _passwordTextBox = new TextBox { Dock = DockStyle.Fill, Enabled = false, UseSystemPasswordChar = true };
            // The two radio rows span both columns. The first column sizes itself to the labels,
            // and the text boxes take the rest of the width.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(_anonymousRadioButton, 0, 0);
            table.SetColumnSpan(_anonymousRadioButton, 2);
            table.Controls.Add(_userNameRadioButton, 0, 1);
            table.SetColumnSpan(_userNameRadioButton, 2);
            table.Controls.Add(new Label { Text = "User &name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            table.Controls.Add(_userNameTextBox, 1, 2);
            table.Controls.Add(new Label { Text = "&Password:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            table.Controls.Add(_passwordTextBox, 1, 3);
            _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottomPanel.Controls.Add(_okButton);
            bottomPanel.Controls.Add(cancelButton);
            Controls.Add(table);
            // The bottom panel is added after the table so that it docks first, taking the bottom
            // 30 pixels before the table fills what is left.
            Controls.Add(bottomPanel);
            AcceptButton = _okButton;
            CancelButton = cancelButton;

            // The anonymous button needs no handler. Both radio buttons sit in the table, so
            // checking one unchecks the other, and this button's CheckedChanged fires either way.
            _userNameRadioButton.CheckedChanged += (sender, e) => UpdateControls();
            _userNameTextBox.TextChanged += (sender, e) => UpdateControls();
        }

        /// <summary>
        /// The identity chosen; anonymous at first.
        /// </summary>
        [NotNull]
        public UserIdentity UserIdentity
        {
            get
            {
                // Each read builds a new identity. The anonymous one uses the parameterless
                // constructor, and the text boxes are ignored then.
                return _userNameRadioButton.Checked ? new UserIdentity(_userNameTextBox.Text, _passwordTextBox.Text) : new UserIdentity();
            }
            set
            {
                // A null user name means anonymous. Loading a user name with an empty text checks
                // the user-name choice while leaving OK disabled, through the events that these
                // assignments raise.
                _userNameRadioButton.Checked = value.UserName != null;
                _anonymousRadioButton.Checked = value.UserName == null;
                _userNameTextBox.Text = value.UserName ?? "";
                _passwordTextBox.Text = value.Password ?? "";
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The focus goes first to the chosen radio button: Mono checks the one that gets it.
            if (Visible)
                ActiveControl = _userNameRadioButton.Checked ? _userNameRadioButton : _anonymousRadioButton;
        }

        /// <summary>
        /// The text boxes take a user name and password only where they are chosen, and then the
        /// user name is needed.
        /// </summary>
        private void UpdateControls()
        {
            _userNameTextBox.Enabled = _userNameRadioButton.Checked;
            _passwordTextBox.Enabled = _userNameRadioButton.Checked;
            // For example, with the user-name choice and the name "ab", OK is enabled. Clearing
            // the name disables OK, and checking Anonymous enables it again.
            _okButton.Enabled = !_userNameRadioButton.Checked || _userNameTextBox.Text.Length != 0;
        }
    }
}
