using System;
using System.Drawing;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace BriviNex.Tests.WpfLiveBindingDemo
{
    /// <summary>
    /// What the demo's main window reads from its resources: the image that its constructor
    /// converts, and the help text that each link puts into the help box. WPF does not run here,
    /// so they are read from the built program through its Properties.Resources.
    /// </summary>
    public class DemoResourcesTests
    {
        [Fact]
        public void Resources_GiveTheImageAndADistinctHelpTextForEachLink()
        {
            Type resources = Assembly.Load("WpfLiveBindingDemo").GetType("WpfLiveBindingDemo.Properties.Resources", true);
            PropertyInfo[] properties = resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic);

            // The window's image converter takes only a System.Drawing.Image.
            var image = properties.Single(p => p.Name == "EasyUAClient").GetValue(null) as Image;
            Assert.NotNull(image);
            Assert.True(image.Width > 0 && image.Height > 0);

            string[] names = properties.Where(p => p.PropertyType == typeof(string)).Select(p => p.Name).ToArray();
            Assert.Equal(12, names.Length);
            Assert.All(names, name => Assert.Matches("^MainWindow_[a-zA-Z]+LinkLabel_LinkClicked_HelpText$", name));
            string[] texts = names.Select(name => (string)resources.GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).ToArray();
            Assert.All(texts, text => Assert.False(string.IsNullOrWhiteSpace(text)));
            Assert.Equal(12, texts.Distinct().Count());
        }

        /// <summary>
        /// WPF resolves a program's StartupUri against its root, so the page that App.xaml names
        /// must be compiled there, or the program stops before its window opens.
        /// </summary>
        [Theory]
        [InlineData("WpfLiveBindingDemo", "mainwindow.baml")]
        [InlineData("OpcDAQualityDecoder", "window1.baml")]
        public void ThePageThatStartupUriNames_IsAtTheRootOfTheProgramsResources(string program, string startupPage)
        {
            Assembly assembly = Assembly.Load(program);
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(program + ".g.resources")))
                Assert.Contains(startupPage, reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
        }
    }
}
