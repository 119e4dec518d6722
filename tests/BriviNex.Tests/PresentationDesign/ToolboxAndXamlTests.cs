/*
 * Compiles a small component assembly into a temporary folder, registers that folder in a Mono
 * file-based registry, and asks an isolated domain for the toolbox items found there. Only the
 * public component marked ToolboxItem(true) is expected back, with its category, namespace and
 * file. The second test converts times to and from XAML text through WpfDateTimeConverter, in a
 * separate AppDomain reached through the MarshalByRefObject Converter.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

namespace BriviNex.Tests.PresentationDesign
{
    /// <summary>
    /// The toolbox items that "select from Toolbox" offers, and the XAML text of time stamps.
    /// </summary>
    public class ToolboxAndXamlTests
    {
        /// <summary>
        /// Hidden opts out, Plain has no attribute, and NotAComponent is no Component, so Gauge is
        /// the only item the filter should keep.
        /// </summary>
        private const string Code = @"using System.ComponentModel;
namespace Tiny.Gauges
{
    [ToolboxItem(true), Category(""Tiny Tools"")] public class Gauge : Component { }
    [ToolboxItem(false)] public class Hidden : Component { }
    public class Plain : Component { }
    [ToolboxItem(true)] public class NotAComponent { }
}";

        [Fact]
        public void TheComponentsWithToolboxItems_AreFoundInTheRegisteredFolders_InAnIsolatedDomain()
        {
            // A GUID keeps the folder unique, and the finally block deletes it even when a step
            // fails.
            string folder = Path.Combine(Path.GetTempPath(), "toolbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ToolboxItem[] items;
            try
            {
                CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters(new[] { "System.dll" }, Path.Combine(folder, "Tiny.Gauges.dll")), Code);
                Assert.Empty(results.Errors);
                // Mono keeps the registry in files; the tests' go to their own folder.
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
                // The folder becomes the default value of a key under AssemblyFoldersEx in the
                // 32-bit machine view, and the test expects the source to find it there.
                using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = machine.CreateSubKey(@"SOFTWARE\Microsoft\.NETFramework\v4.7.02046\AssemblyFoldersEx\Tiny"))
                    key.SetValue(null, folder);
                // The facade runs in the isolated domain with the filter type and version 4.8, and
                // ToArray copies the items out.
                items = IsolatedDomain.Run((ToolboxItemSourceIsolatedFacade facade) =>
                    facade.GetToolboxItems(typeof(ComponentToolboxItemFilter), new Version(4, 8))).ToArray();
            }
            finally
            {
                // Deleting the folder before the assertions works because the items were already
                // copied into an array.
                Directory.Delete(folder, true);
            }
            ToolboxItem gauge = Assert.Single(items);
            Assert.Equal(new[] { "Tiny.Gauges.Gauge", "Tiny Tools", "Tiny.Gauges", Path.Combine(folder, "Tiny.Gauges.dll") },
                new[] { gauge.TypeName, gauge.GetCategory(), gauge.GetItemTypeNamespace(), gauge.GetItemTypeOriginalAssemblyLocation() });
        }

        /// <summary>
        /// Converts in a domain of its own: Mono's System.Xaml fails in a domain that has loaded
        /// WindowsBase (as other tests do), and from then on at every assembly load there.
        /// </summary>
        public class Converter : MarshalByRefObject
        {
            private readonly WpfDateTimeConverter _converter = new WpfDateTimeConverter();
            public string ToText(DateTime time) => (string)_converter.ConvertTo(null, CultureInfo.InvariantCulture, time, typeof(string));
            /// <summary>
            /// An empty culture name gives the invariant culture.
            /// </summary>
            public DateTime FromText(string text, string culture) => (DateTime)_converter.ConvertFrom(null, new CultureInfo(culture), text);
        }

        [Fact]
        public void WpfDateTimeConverter_RoundTripsATimeThroughXamlText_AndReadsOtherTextInTheCulture()
        {
            // Reusing the current setup lets the new domain load the test assembly.
            AppDomain domain = AppDomain.CreateDomain("Xaml", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The instance lives in the new domain and is used through a proxy, so only
                // strings and DateTimes cross over.
                var converter = (Converter)domain.CreateInstanceAndUnwrap(typeof(Converter).Assembly.FullName, typeof(Converter).FullName);
                var time = new DateTime(2024, 3, 5, 14, 30, 15, DateTimeKind.Utc);
                string text = converter.ToText(time);
                Assert.True(text.Contains("2024") && !text.Contains("<"), text); // the XAML element's content only
                // The text is read back with surrounding spaces and gives an equal DateTime.
                Assert.Equal(time, converter.FromText(" " + text + " ", ""));
                // DateTime.MinValue is written as empty text.
                Assert.Equal("", converter.ToText(DateTime.MinValue));
                // With de-DE, day-first text is read in that culture's format.
                Assert.Equal(new DateTime(2024, 3, 25), converter.FromText("25.03.2024", "de-DE"));
                Assert.Throws<FormatException>(() => converter.FromText("no time", ""));
            }
            finally
            {
                // Unloading the domain also unloads the assemblies it loaded.
                AppDomain.Unload(domain);
            }
        }
    }
}
