/*
 * The window's code-behind turns one embedded GDI+ image resource into a WPF BitmapSource and
 * shows it in three image controls when the window is built. A set of help-link mouse-down
 * handlers each pass a different resource string to one shared routine, which replaces the whole
 * content of a rich text box and moves the caret back to the top. The converter copies the image
 * into a new Bitmap, takes a GDI bitmap handle from it, builds a frozen BitmapSource from that
 * handle and then releases the handle. Converting back is not supported and leaves any binding
 * source unchanged.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;


namespace WpfLiveBindingDemo
{
    public partial class MainWindow : Window
    {
        #region Initialization

        public static BitmapSource EasyUaClientBitmapSource;

        public MainWindow()
        {
            InitializeComponent();
            var imageToBitmapSourceConverter = new ImageToBitmapSourceConverter();
            // The converter is called directly instead of through a binding, so the target type,
            // parameter and culture play no part and nulls are passed for them. Each of the three
            // calls produces its own BitmapSource from the same resource.
            image3.Source = (BitmapSource)imageToBitmapSourceConverter.Convert(Properties.Resources.EasyUAClient, typeof(BitmapSource), null, null);
            image2.Source = (BitmapSource)imageToBitmapSourceConverter.Convert(Properties.Resources.EasyUAClient, typeof(BitmapSource), null, null);
            image1.Source = (BitmapSource)imageToBitmapSourceConverter.Convert(Properties.Resources.EasyUAClient, typeof(BitmapSource), null, null);
        }

        #endregion

        #region Help

        /// <summary>
        /// Every help handler follows the same pattern: it picks one help text from the resources
        /// and hands it to SetHelpRichTextBox, so the help box always shows the text of the last
        /// link clicked.
        /// </summary>
        private void automaticSubscriptionLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_automaticSubscriptionLinkLabel_LinkClicked_HelpText);
        }

        private void automaticReadLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_automaticReadLinkLabel_LinkClicked_HelpText);
        }

        private void readOnCustomEventLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_readOnCustomEventLinkLabel_LinkClicked_HelpText);
        }

        private void stringFormattingLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_stringFormattingLinkLabel_LinkClicked_HelpText);
        }

        private void changeBackgroundLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_changeBackgroundLinkLabel_LinkClicked_HelpText);
        }

        private void extendersLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_extendersLinkLabel_LinkClicked_HelpText);
        }

        private void bindingKindsLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_bindingKindsLinkLabel_LinkClicked_HelpText);
        }

        private void errorProviderLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_errorProviderLinkLabel_LinkClicked_HelpText);
        }

        private void writeSingleLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_writeSingleLinkLabel_LinkClicked_HelpText);
        }

        private void writeGroupLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_writeGroupLinkLabel_LinkClicked_HelpText);
        }

        private void subscribeAndWriteLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_subscribeAndWriteLinkLabel_LinkClicked_HelpText);
        }

        private void displayWriteErrorsLinkLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetHelpRichTextBox(Properties.Resources.MainWindow_displayWriteErrorsLinkLabel_LinkClicked_HelpText);
        }

        /// <summary>
        /// Setting the selection's text after selecting everything replaces the whole document with
        /// the plain help string rather than adding to it.
        /// </summary>
        private void SetHelpRichTextBox(string helpText)
        {
            this.helpRichTextBox.SelectAll(); // Needed explicitly in order to work well on small sized texts
            this.helpRichTextBox.Selection.Text = helpText;
            // Position the caret at the beginning of the rich text box
            this.helpRichTextBox.CaretPosition = this.helpRichTextBox.CaretPosition.DocumentStart;
        }

        #endregion
    }


    /// <summary>
    /// Conversion between Image and BitmapSource.
    /// (From https://social.msdn.microsoft.com/Forums/silverlight/en-US/aaf103f8-5949-45b3-8886-9410041b0abe/bitmap-objet-to-system-windowsmediaimagingbitmapsource?forum=wpf).
    /// </summary>
    [ValueConversion(typeof(System.Windows.Controls.Image), typeof(BitmapSource))]
    class ImageToBitmapSourceConverter : IValueConverter
    {
        /// <summary>
        /// Frees a GDI object handle, here the one that GetHbitmap allocates in Convert.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The 'as' cast turns both null and any non-Image value into null, so the target
                // gets no image instead of an exception.
                var image = value as System.Drawing.Image;
                if (image == null)
                    return null;

                BitmapSource bitmapSource;
                // Copying into a Bitmap makes GetHbitmap available for any Image subclass, and the
                // copy is disposed when the using block ends.
                using (var bitmap = new Bitmap(image))
                {
                    var hBitmap = bitmap.GetHbitmap();
                    // A zero palette handle, an empty rectangle (meaning the whole bitmap) and
                    // empty size options build a source with the bitmap's own pixels and
                    // dimensions.
                    bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // Freezing makes the BitmapSource read-only, so it can be shared across
                    // threads and used by several image controls.
                    bitmapSource.Freeze();
                    DeleteObject(hBitmap);
                }
                return bitmapSource;
            }
            catch
            {
                // Any failure during conversion, including a GDI or interop error, comes back as
                // null rather than being passed on to the caller or binding engine.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells the binding engine to leave the source value as it is, so
            // edits on the target side never flow back.
            return Binding.DoNothing;
        }
    }
}
