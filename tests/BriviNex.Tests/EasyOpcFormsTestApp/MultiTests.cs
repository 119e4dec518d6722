/*
 * Drives the test app's Multi menu. Composite Live Binding is checked for a rising value and for
 * dropping its subscription when its form closes. On the Dialogs form, a dialog type chosen in the
 * list box appears as an object in a property grid, where its inputs are set through type
 * converters. The panel's single button then shows that dialog, and the ModalBoxes timer answers
 * it.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriviNex.EasyOpc.AlarmsAndEvents.Forms.Browsing;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Forms.Browsing;
using BriviNex.EasyOpc.UA.Forms.Browsing;
using BriviNex.EasyOpcFormsTestApp;
using Xunit;

namespace BriviNex.Tests.EasyOpcFormsTestApp
{
    /// <summary>
    /// The Multi menu of the test app: Composite Live Binding on the stand-in DA server, and the
    /// dialogs on the stand-in UA servers.
    /// </summary>
    public class MultiTests
    {
        /// <summary>
        /// Reads a private instance field by reflection. If the name is absent, GetField returns
        /// null and the call throws a NullReferenceException.
        /// </summary>
        private static object Field(object obj, string name) =>
            obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        [Fact]
        public void CompositeLiveBinding_ShowsTheRampRising_UntilTheFormCloses()
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    Form form = TestAppMenu.Open(mainForm, "Multi", "Composite Live Binding");
                    try
                    {
                        var textBox = (TextBox)form.Controls.Find("textBox1", true).Single();
                        // Follows private fields from the form's DA connectivity through its
                        // client to the subscription dictionary, so the test can count
                        // subscriptions directly.
                        var subscriptions = (IDictionary)Field(Field(Field(form, "daConnectivity1"), "_client"), "_subscriptions");

                        TestAppMenu.PumpWhile(() => textBox.Text.Length == 0, 15000);
                        string first = textBox.Text;
                        TestAppMenu.PumpWhile(() => textBox.Text == first, 10000);

                        Assert.NotEqual("", first);
                        Assert.NotEqual(first, textBox.Text);
                        Assert.True(double.Parse(first) >= 0);
                        Assert.Single(subscriptions);

                        // The dictionary was fetched before the close, so an empty dictionary
                        // afterwards shows that closing the form removed the subscription.
                        form.Close();
                        Assert.Empty(subscriptions);
                    }
                    finally
                    {
                        // Disposing in finally removes the form even when an assertion throws.
                        form.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// Shows the dialog of the grid; of the ids that its list gives, the one given is picked.
        /// </summary>
        private static string[] ShowAndPick(Form form, string id)
        {
            // rows is set inside the handler, which runs on a timer tick while the button's click
            // is blocked showing the dialog. It stays null if no modal dialog appears.
            string[] rows = null;
            ModalBoxes.Run(() => form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single().PerformClick(), box =>
            {
                ListView list = box.Controls.OfType<ListView>().Single();
                rows = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
                // Single throws unless exactly one row has the id, so a missing or repeated id
                // fails the test.
                list.Items.Cast<ListViewItem>().Single(item => item.Text == id).Selected = true;
                ((Button)box.AcceptButton).PerformClick();
            });
            return rows;
        }

        /// <summary>
        /// Types the text into the property of the grid's object, as a user does.
        /// </summary>
        private static void SetInGrid(PropertyGrid grid, string name, string text)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(grid.SelectedObject)[name];
            // The property's own converter turns the text into the property's type, as typing into
            // the grid does.
            property.SetValue(grid.SelectedObject, property.Converter.ConvertFromString(text));
        }

        [Fact]
        public void Dialogs_ListsUABrowseDialog_WhichBrowsesAServerAndGivesTheChosenNode()
        {
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    Form form = TestAppMenu.Open(mainForm, "Multi", "Dialogs");
                    try
                    {
                        var typesListBox = form.Controls.OfType<ListBox>().Single();
                        // The expected types are in alphabetical order of type name.
                        Assert.Equal(new[] { typeof(AEAreaOrSourceDialog), typeof(AEAttributeDialog), typeof(AECategoryConditionDialog), typeof(AECategoryDialog),
                                typeof(DAPropertyDialog), typeof(UABrowseDialog), typeof(UADataDialog), typeof(UAEndpointDialog), typeof(UAHostAndEndpointDialog) },
                            typesListBox.Items.Cast<object>());
                        typesListBox.SelectedItem = typeof(UABrowseDialog);

                        string chosen = null;
                        ModalBoxes.Run(() => form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single().PerformClick(), box =>
                        {
                            // The first endpoint, expanded, lists its server's nodes; the first is chosen.
                            TreeView tree = box.Controls.OfType<TreeView>().Single();
                            tree.Nodes[0].Expand();
                            tree.SelectedNode = tree.Nodes[0].Nodes[0];
                            chosen = tree.SelectedNode.Text;
                            ((Button)box.AcceptButton).PerformClick();
                        });

                        // After the dialog closes, the grid still holds the same dialog object,
                        // which now carries the chosen node and its endpoint.
                        var dialog = (UABrowseDialog)form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                        Assert.Equal("ns=4;s=GVL_dynamic.dyn_BOOL", chosen);
                        Assert.Equal(chosen, dialog.NodeDescriptor.NodeIdExpandedText);
                        Assert.Equal("opc.tcp://localhost:4841", dialog.EndpointDescriptor.UrlString);

                        // The names are whole in the list; a chosen type's dialog is in the grid, its inputs set there before it is shown.
                        Assert.All(typesListBox.Items.Cast<object>(), type =>
                            Assert.InRange(TextRenderer.MeasureText(typesListBox.GetItemText(type), typesListBox.Font).Width, 1, typesListBox.ClientSize.Width));
                        var grid = form.Controls.OfType<PropertyGrid>().Single();
                        typesListBox.SelectedItem = typeof(AECategoryDialog);
                        Assert.IsType<AECategoryDialog>(grid.SelectedObject);
                        SetInGrid(grid, "ServerDescriptor", "opcae:BriviNex.KitEventServer.2");
                        // The event server lists category ids 1 to 5. Picking 4 must set
                        // CategoryId, a long, to 4.
                        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, ShowAndPick(form, "4"));
                        Assert.Equal(4L, ((AECategoryDialog)grid.SelectedObject).CategoryId);

                        typesListBox.SelectedItem = typeof(DAPropertyDialog);
                        SetInGrid(grid, "ServerDescriptor", "opcda:BriviNex.KitServer.2");
                        // Both descriptors are set before the dialog is shown, because it lists
                        // the properties of that node on that server.
                        SetInGrid(grid, "NodeDescriptor", "Demo.Ramp");
                        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "100", "101" }, ShowAndPick(form, "2"));
                        PropertyDescriptor picked = TypeDescriptor.GetProperties(grid.SelectedObject)["PropertyDescriptor"];
                        // The picked value is compared as its converter's text, which is what the
                        // grid displays.
                        Assert.Equal("2", picked.Converter.ConvertToString(picked.GetValue(grid.SelectedObject)));
                    }
                    finally
                    {
                        // Closing in finally removes the Dialogs form even when an assertion
                        // fails.
                        form.Close();
                    }
                }
            });
        }
    }
}
