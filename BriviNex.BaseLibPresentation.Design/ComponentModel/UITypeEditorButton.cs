using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The button of a property in the WPF property window that runs the property's WinForms
    /// UITypeEditor; it is checked while the editor's drop-down or dialog is open. Its data
    /// context is the property's value.
    /// </summary>
    public class UITypeEditorButton : ToggleButton
    {
        private const int ImageWidth = 20;
        private const int ImageHeight = 14;

        /// <summary>
        /// Set when the user asked the drop-down to create a new instance of the value.
        /// </summary>
        public bool CreateNewInstance { get; set; }

        /// <summary>
        /// Runs the editor of the property on its value, and sets the value that it gives.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            try
            {
                if (!(DataContext is PropertyValue propertyValue))
                    return;
                object instance = WpfDesignUtilities.FindInstance(propertyValue);
                PropertyDescriptor descriptor = WpfDesignUtilities.RetrievePropertyDescriptor(propertyValue, instance);
                var editor = (descriptor?.GetEditor(typeof(UITypeEditor))
                    ?? TypeDescriptor.GetEditor(propertyValue.ParentProperty.PropertyType, typeof(UITypeEditor))) as UITypeEditor;
                if (editor == null)
                    return;
                System.Windows.Point topLeft = PointToScreen(new System.Windows.Point(0, 0));
                var cell = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)ActualWidth, (int)ActualHeight);
                var service = new UITypeEditorService(this, editor.IsDropDownResizable, cell, null);
                object oldValue = propertyValue.Value;
                object value = editor.EditValue(new EditorTypeDescriptorContext(descriptor, instance, null, null), new EditorServiceProvider(service), oldValue);
                if (!Equals(value, oldValue))
                    propertyValue.Value = value;
            }
            catch (Exception exception)
            {
                ExceptionBox.Show(exception);
            }
            finally
            {
                IsChecked = false;
            }
        }

        /// <summary>
        /// The picture that the editor paints of the value (as the WinForms property grid shows it
        /// beside the value), as a WPF image.
        /// </summary>
        /// <returns>Null where the editor paints no pictures.</returns>
        [CanBeNull]
        public static object CreateImage([NotNull] UITypeEditor editor, [CanBeNull] ITypeDescriptorContext context, [CanBeNull] object value)
        {
            if (!editor.GetPaintValueSupported(context))
                return null;
            using (var bitmap = new Bitmap(ImageWidth, ImageHeight))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    editor.PaintValue(new PaintValueEventArgs(context, value, graphics, new Rectangle(0, 0, ImageWidth - 1, ImageHeight - 1)));
                var source = new ImageToBitmapSourceConverter().Convert(bitmap, typeof(ImageSource), null, CultureInfo.InvariantCulture) as ImageSource;
                return source == null ? null : new System.Windows.Controls.Image { Source = source, Width = ImageWidth, Height = ImageHeight };
            }
        }
    }
}
