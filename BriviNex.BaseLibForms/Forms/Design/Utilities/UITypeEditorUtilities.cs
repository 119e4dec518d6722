/*
 * Shows any object in a modal dialog whose property grid can display but not change it. ViewValue
 * finds an owner window from the service provider, builds the form, and hands the grid a
 * ReadOnlyTypeDescriptor wrapping the value. That descriptor wraps each of the value's properties
 * in a ReadOnlyPropertyDescriptor, which reads from the wrapped value and drops every write.
 * Because the descriptor names itself as the owner of the properties, the grid passes the
 * descriptor, not the value, as the component, so each property descriptor reads from the value it
 * stored rather than from its component argument.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Design.Utilities
{
    public static class UITypeEditorUtilities
    {
        /// <summary>
        /// Shows the value read-only in a modal dialog: a property grid of it and an OK button.
        /// </summary>
        /// <param name="serviceProvider">Gives the dialog's owner, as its IWin32Window service or its
        /// IUIService's dialog owner; there is none where it gives neither.</param>
        public static void ViewValue([NotNull] IServiceProvider serviceProvider, [CanBeNull] object value)
        {
            // The IWin32Window service is tried first; the IUIService dialog owner is only asked
            // for when that gives nothing.
            IWin32Window owner = serviceProvider.GetService(typeof(IWin32Window)) as IWin32Window
                ?? (serviceProvider.GetService(typeof(IUIService)) as IUIService)?.GetDialogOwnerWindow();
            using (var form = new Form())
            {
                form.Text = value == null ? "(none)" : value.GetType().Name;
                form.ClientSize = new Size(360, 300);
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                // Centring on the parent only makes sense with an owner, so a dialog without one
                // is centred on the screen.
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                var propertyGrid = new PropertyGrid
                {
                    Dock = DockStyle.Fill,
                    ToolbarVisible = false,
                    SelectedObject = value == null ? null : new ReadOnlyTypeDescriptor(value),
                };
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
                var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                buttonsPanel.Controls.Add(okButton);
                form.Controls.Add(propertyGrid);
                form.Controls.Add(buttonsPanel);
                form.AcceptButton = okButton;
                // OK is both the accept and the cancel button, so Enter and Esc both close the
                // dialog.
                form.CancelButton = okButton;
                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// The value as the property grid sees it, with each property read-only. (Mono's property
        /// grid does not honour a ReadOnlyAttribute of the value's class, and it shows the owner of
        /// the properties rather than the descriptor: so the descriptor is their owner.)
        /// </summary>
        private sealed class ReadOnlyTypeDescriptor : CustomTypeDescriptor
        {
            [NotNull] private readonly object _value;

            public ReadOnlyTypeDescriptor([NotNull] object value)
                : base(TypeDescriptor.GetProvider(value).GetTypeDescriptor(value))
            {
                _value = value;
            }

            public override PropertyDescriptorCollection GetProperties() => ReadOnly(base.GetProperties());

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => ReadOnly(base.GetProperties(attributes));

            /// <summary>
            /// Returning the descriptor here is what makes the grid hand it, rather than the value,
            /// to each property descriptor.
            /// </summary>
            public override object GetPropertyOwner(PropertyDescriptor pd) => this;

            private PropertyDescriptorCollection ReadOnly(PropertyDescriptorCollection properties) =>
                new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>()
                    .Select(property => (PropertyDescriptor)new ReadOnlyPropertyDescriptor(property, _value)).ToArray(), true);
        }

        private sealed class ReadOnlyPropertyDescriptor : PropertyDescriptor
        {
            [NotNull] private readonly PropertyDescriptor _property;
            [NotNull] private readonly object _owner;

            public ReadOnlyPropertyDescriptor([NotNull] PropertyDescriptor property, [NotNull] object owner)
                : base(property)
            {
                _property = property;
                _owner = owner;
            }

            public override Type ComponentType => _property.ComponentType;

            public override bool IsReadOnly => true;

            public override Type PropertyType => _property.PropertyType;

            public override TypeConverter Converter => _property.Converter;

            /// <summary>
            /// The component argument is ignored: the value is always read from the stored owner.
            /// </summary>
            public override object GetValue(object component) => _property.GetValue(_owner);

            public override bool CanResetValue(object component) => false;

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Writes are dropped silently; IsReadOnly already keeps the grid from offering edits.
            /// </summary>
            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component) => _property.ShouldSerializeValue(_owner);
        }
    }
}
