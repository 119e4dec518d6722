/*
 * The click handler clears the three result boxes, parses the typed text with DAQuality.Parse, and
 * fills the boxes with the quality, status and limit choices of the parsed value.
 */
using System;
using System.Windows;
using BriviNex.EasyOpc.DataAccess;

namespace OpcDAQualityDecoder
{
    /// <summary>
    /// Decodes the OPC DA quality code that the user types into its quality, substatus and limit.
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        private void decodeButton_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first, so a code that fails to parse leaves no results of an earlier code on
            // show.
            qualityTextBox.Text = statusTextBox.Text = limitTextBox.Text = "";
            DAQuality quality;
            // Only format and overflow errors are shown as a warning; any other exception from
            // Parse is not caught here.
            try
            {
                quality = DAQuality.Parse(codeTextBox.Text);
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException)
            {
                MessageBox.Show(this, exception.Message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            qualityTextBox.Text = quality.QualityChoice.ToString();
            statusTextBox.Text = quality.StatusChoice.ToString();
            limitTextBox.Text = quality.LimitChoice.ToString();
        }
    }
}
