/*
 * Drives the test app's Data Access menu through its main form: each test opens a command's form
 * or modal dialog, works its controls by name and checks what they show. Object Testbed runs
 * EasyDAClient methods chosen by reflection, after text boxes whose names match the argument names
 * are filled in. The test that writes the shared register sets it back to 0 afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpcFormsTestApp;
using Xunit;

namespace BriviNex.Tests.EasyOpcFormsTestApp
{
    /// <summary>
    /// The Data Access menu of the test app, on the stand-in servers.
    /// </summary>
    public class DataAccessTests
    {
        /// <summary>
        /// Searches all nested controls. Single throws when the name matches no control or several,
        /// so a renamed or duplicated control fails the test at once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        [Fact]
        public void BrowseControls_ListsTheKitServersDemoItems_AndShowsThePickedOne()
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    using (Form form = TestAppMenu.Open(mainForm, "Data Access", "Browse Controls"))
                    {
                        var tree = Find<PointBrowseControl>(form, "pointBrowseControl1");
                        TestAppMenu.SelectNode(tree, "opcda:BriviNex.KitServer.2", "Demo", "Ramp");

                        // The siblings of the picked node make up the whole Demo branch, in this
                        // order.
                        Assert.Equal(new[] { "Ramp", "Counter", "Register" }, tree.SelectedNode.Parent.Nodes.Cast<TreeNode>().Select(n => n.Text));
                        Assert.Equal("Picked: opcda:BriviNex.KitServer.2 Demo.Ramp", Find<Label>(form, "pickedLabel").Text);
                    }
                }
            });
        }

        [Fact]
        public void LiveBinding_ShowsTheRampRising()
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    using (Form form = TestAppMenu.Open(mainForm, "Data Access", "Live Binding"))
                    {
                        var textBox = Find<TextBox>(form, "textBox1");
                        // Waits up to 15 s for any value, then up to 10 s for a different one.
                        // PumpWhile returns silently on a timeout, so only the assertions below
                        // can fail the test.
                        TestAppMenu.PumpWhile(() => textBox.Text.Length == 0, 15000);
                        string first = textBox.Text;
                        TestAppMenu.PumpWhile(() => textBox.Text == first, 10000);

                        Assert.True(double.Parse(first) >= 0);
                        Assert.NotEqual(first, textBox.Text);
                        form.Close();
                    }
                }
            });
        }

        [Fact]
        public void ObjectTestbed_OpensOnEasyDAClient_AndRunsItsMethodsWithTypedArguments()
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    using (Form form = TestAppMenu.Open(mainForm, "Data Access", "Object Testbed"))
                    {
                        var result = Find<TextBox>(form, "resultTextBox");
                        var methods = Find<ListBox>(form, "methodsListBox");
                        Assert.Equal(typeof(EasyDAClient), Find<ListBox>(form, "typesListBox").SelectedItem);
                        Assert.StartsWith("FormatException: ", result.Text);

                        methods.SelectedItem = typeof(EasyDAClient).GetMethod(nameof(EasyDAClient.BrowseNodes));
                        var results = new List<string>();
                        // Demo.Nothing is not a branch, so the second run puts the COMException
                        // text in the result box instead of a list.
                        foreach (string branch in new[] { "Demo", "Demo.Nothing" })
                        {
                            Find<TextBox>(form, "serverDescriptor").Text = "opcda:BriviNex.KitServer.2";
                            Find<TextBox>(form, "parentItemId").Text = branch;
                            Find<Button>(form, "executeButton").PerformClick();
                            results.Add(result.Text);
                        }

                        // Line breaks are normalized to CRLF, so the comparison holds whatever
                        // Environment.NewLine is.
                        Assert.Equal(new[] { "Ramp\r\nCounter\r\nRegister", "System.Runtime.InteropServices.COMException: The server has no branch \"Demo.Nothing\"." },
                            results.Select(text => text.Replace(System.Environment.NewLine, "\r\n")));

                        // A value written is read back with its timestamp and quality; properties show their id, description and value.
                        var arguments = new Dictionary<string, string> { ["serverDescriptor"] = "opcda:BriviNex.KitServer.2", ["itemDescriptor"] = "Demo.Register",
                            ["nodeDescriptor"] = "Demo.Register", ["value"] = "4242", ["valueAge"] = "0" };
                        results.Clear();
                        // The write must run before the read for the read to see 4242. For each
                        // method, every box found under an argument name is filled; names with no
                        // box for that method match nothing.
                        foreach (string method in new[] { nameof(EasyDAClient.WriteItemValue), nameof(EasyDAClient.ReadItem), nameof(EasyDAClient.BrowseProperties) })
                        {
                            methods.SelectedItem = typeof(EasyDAClient).GetMethod(method);
                            foreach (KeyValuePair<string, string> argument in arguments)
                                foreach (Control textBox in form.Controls.Find(argument.Key, true))
                                    textBox.Text = argument.Value;
                            Find<Button>(form, "executeButton").PerformClick();
                            results.Add(result.Text);
                        }
                        Assert.Equal("Done.", results[0]);
                        // The read result shows the value, a UTC timestamp to the second, and the
                        // quality.
                        Assert.Matches(@"^4242 @ \d{4}-\d\d-\d\d \d\d:\d\d:\d\dZ, GoodNonspecific$", results[1]);
                        // result.Lines holds the BrowseProperties output here, since that method
                        // ran last.
                        Assert.Contains("2 Item Value: 4242", result.Lines);
                        // The register gets back the number that other tests read first.
                        new EasyDAClient().WriteItemValue(new BriviNex.EasyOpc.ServerDescriptor(arguments["serverDescriptor"]), new DAItemDescriptor("Demo.Register"), 0);
                        form.Close();
                    }
                }
            });
        }

        /// <summary>
        /// nodeTexts is the path through the browse tree: server, branch and item for DA, or
        /// endpoint and node for UA. point is the text that the editor's Point must give after that
        /// path is selected.
        /// </summary>
        [Theory]
        [InlineData("Point Editor Control With DA Connectivity", "opcda:BriviNex.KitServer.2 Demo.Ramp", "opcda:BriviNex.KitServer.2", "Demo", "Ramp")]
        [InlineData("Point Editor Control With UA Connectivity", "opc.tcp://localhost:4841 ns=4;s=GVL_dynamic.dyn_BOOL", "opc.tcp://localhost:4841", "ns=4;s=GVL_dynamic.dyn_BOOL")]
        public void PointEditorControl_InADialog_BrowsesAndFillsThePoint(string command, string point, params string[] nodeTexts)
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    var seen = new List<string>();
                    // Click returns only after the modal dialog closes. Meanwhile the handler, run
                    // from the ModalBoxes timer, reads the editor and accepts the dialog.
                    ModalBoxes.Run(() => TestAppMenu.Click(mainForm, "Data Access", command), box =>
                    {
                        var editor = box.Controls.OfType<PointEditorControl>().Single();
                        TestAppMenu.SelectNode(editor.Controls.OfType<PointBrowseControl>().Single(), nodeTexts);
                        seen.Add(box.Text);
                        seen.Add(editor.Point.ToString());
                        ((Button)box.AcceptButton).PerformClick();
                    });

                    // seen holds the caption and then the point text, so this single comparison
                    // also proves the handler ran exactly once.
                    Assert.Equal(new[] { "Dialog made of Point Editor Control", point }, seen);
                }
            });
        }
    }
}
