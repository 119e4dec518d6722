using System.Drawing;
using System.Globalization;
using System.Resources;

namespace WpfLiveBindingDemo.Properties
{
    /// <summary>
    /// The image and the help texts of the demo, from Resources.resx (the image is a blank
    /// placeholder).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
            => _resourceManager ?? (_resourceManager = new ResourceManager("WpfLiveBindingDemo.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap EasyUAClient
            => (Bitmap)ResourceManager.GetObject("EasyUAClient", Culture);

        internal static string MainWindow_automaticSubscriptionLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_automaticSubscriptionLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_automaticReadLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_automaticReadLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_readOnCustomEventLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_readOnCustomEventLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_stringFormattingLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_stringFormattingLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_changeBackgroundLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_changeBackgroundLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_extendersLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_extendersLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_bindingKindsLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_bindingKindsLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_errorProviderLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_errorProviderLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_writeSingleLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_writeSingleLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_writeGroupLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_writeGroupLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_subscribeAndWriteLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_subscribeAndWriteLinkLabel_LinkClicked_HelpText", Culture);

        internal static string MainWindow_displayWriteErrorsLinkLabel_LinkClicked_HelpText
            => ResourceManager.GetString("MainWindow_displayWriteErrorsLinkLabel_LinkClicked_HelpText", Culture);
    }
}
