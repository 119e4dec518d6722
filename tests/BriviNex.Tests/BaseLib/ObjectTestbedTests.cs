/*
 * Tests ObjectTestbedForm on the UI thread by finding its controls by name and reading the texts
 * its list boxes display. The form's usable types, favourite types and imported namespaces decide
 * which types are listed, in what order and under what names. Instances come from its
 * IInstanceRepository, which one test wraps in a DeferredInstanceInjector. Arguments are typed
 * into text boxes named after the method's parameters, and the outcome of a run, whether a result,
 * an error or a missing instance, is read from resultTextBox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Testing;
using BriviNex.BaseLib.Persistence;
using BriviNex.Tests.EasyOpcFormsTestApp;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The object testbed: the types it lists, and the method that it runs on an instance.
    /// </summary>
    public class ObjectTestbedTests
    {
        /// <summary>
        /// Whose methods the testbed runs; those of Component and its bases are not listed.
        /// </summary>
        public class Sample : Component
        {
            /// <summary>
            /// Counts calls to Echo, so a test can wait until the initial action has run and check
            /// that it ran only once.
            /// </summary>
            public int Calls { get; private set; }

            public string[] Echo(string text, int times)
            {
                Calls++;
                // With times 2 and "hi", returns {"hi", "hi"}.
                return Enumerable.Repeat(text, times).ToArray();
            }

            public void Fail(string message) => throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Searches nested controls too; Single requires exactly one control with that name.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// GetItemText gives the text the list box displays for each item.
        /// </summary>
        private static IEnumerable<string> Texts(ListBox listBox) => listBox.Items.Cast<object>().Select(listBox.GetItemText);

        [Fact]
        public void TheTypeList_ShowsTheUsableTypesOnce_FavoritesFirst_AndTheChosenOneIsCurrent()
        {
            UIThread.Run(() =>
            {
                using (var form = new ObjectTestbedForm())
                {
                    // The input repeats Version and includes an open generic and UIThread; only
                    // Uri, Sample and Version are expected, each of them once.
                    form.SetOnlyUsableTypes(new[] { typeof(Version), typeof(Sample), typeof(Uri), typeof(Version), typeof(List<>), typeof(UIThread) });
                    // Guid is a favourite but not usable, so it is not shown, while the favourite
                    // Uri moves to the top.
                    form.FavoriteTypes = new List<Type> { typeof(Uri), typeof(Guid) };
                    // With System imported, System types show short names, while Sample keeps its
                    // full name.
                    form.ImportedNamespaces = new[] { "System" };
                    var types = Find<ListBox>(form, "typesListBox");

                    Assert.Equal(new[] { typeof(Uri), typeof(Sample), typeof(Version) }, types.Items.Cast<Type>());
                    Assert.Equal(new[] { "Uri", "BriviNex.Tests.BaseLib.ObjectTestbedTests.Sample", "Version" }, Texts(types));

                    // Selection follows CurrentType both ways: setting the property selects the
                    // item, and selecting index 0 sets the property.
                    form.CurrentType = typeof(Version);
                    Assert.Same(typeof(Version), types.SelectedItem);
                    types.SelectedIndex = 0;
                    Assert.Same(typeof(Uri), form.CurrentType);
                }
            });
        }

        [Fact]
        public void TheInitialAction_RunsTheFirstMethod_OnTheInjectedInstance_WhenTheFormIsShown()
        {
            UIThread.Run(() =>
            {
                using (var form = new ObjectTestbedForm())
                {
                    form.SetOnlyUsableTypes(new[] { typeof(Sample) });
                    form.CurrentType = typeof(Sample);
                    // The inner repository is kept so the test can take the single Sample it holds
                    // once CurrentType is set.
                    IInstanceRepository inner = form.Instances;
                    form.Instances = new DeferredInstanceInjector(inner);
                    form.InitialAction = ObjectTestbedFormAction.ExecuteCurrentInstanceMethod;
                    form.ImportedNamespaces = new[] { "System" };
                    var sample = (Sample)inner.GetInstances(typeof(Sample)).Single();
                    // Members of Component and its bases are absent, leaving Sample's two methods
                    // with Echo first.
                    Assert.Equal(new[] { "String[] Echo(String text, Int32 times)", "void Fail(String message)" }, Texts(Find<ListBox>(form, "methodsListBox")));
                    // The argument boxes carry the parameter names of the selected method, Echo.
                    Find<TextBox>(form, "text").Text = "hi";
                    Find<TextBox>(form, "times").Text = "2";
                    // Nothing runs before Show; the initial action waits until the form is shown.
                    Assert.Equal(0, sample.Calls);

                    form.Show();
                    // Pumps messages until Echo has been called, for at most 5 s.
                    TestAppMenu.PumpWhile(() => sample.Calls == 0, 5000);
                    Assert.Equal(1, sample.Calls);
                    // Each element of the returned array becomes one line of the result box.
                    Assert.Equal(new[] { "hi", "hi" }, Find<TextBox>(form, "resultTextBox").Lines);
                }
            });
        }

        [Fact]
        public void ABadArgument_AnExceptionOrNoInstance_IsShownInTheResultBox()
        {
            UIThread.Run(() =>
            {
                using (var form = new ObjectTestbedForm())
                {
                    form.SetOnlyUsableTypes(new[] { typeof(Sample), typeof(Uri) });
                    form.ImportedNamespaces = new[] { "System" };
                    // The instance is added before Sample becomes current; Uri gets no instance,
                    // which the last case relies on.
                    form.Instances.Add(new Sample());
                    form.CurrentType = typeof(Sample);
                    form.Show();
                    var result = Find<TextBox>(form, "resultTextBox");
                    var execute = Find<Button>(form, "executeButton");

                    // "many" cannot be parsed as Int32, so the result box shows an error that
                    // quotes the bad text.
                    Find<TextBox>(form, "times").Text = "many";
                    execute.PerformClick();
                    Assert.Contains("many", result.Text);

                    // Index 1 is Fail, by the method order checked in the previous test.
                    Find<ListBox>(form, "methodsListBox").SelectedIndex = 1;
                    Find<TextBox>(form, "message").Text = "boom";
                    execute.PerformClick();
                    Assert.Equal("InvalidOperationException: boom", result.Text);

                    form.CurrentType = typeof(Uri);
                    execute.PerformClick();
                    Assert.Equal("No current instance.", result.Text);
                }
            });
        }
    }
}
