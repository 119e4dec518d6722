/*
 * Drives the OPC Classic Data Access and Alarms and Events type editors much as a grid would. Each
 * test hosts an object in a PropertyGrid through InGrid on a UI thread and starts a property's
 * editor through EditorTests.Edit. In each ModalBoxes.Run call, the first action starts the edit
 * and the second acts on the box that the edit opens. Small helpers read the box's one ListView
 * and its red error label, and Pick chooses a row and confirms it. RecentValues and DARecentValues
 * are static, so what the editors store there stays set for the asserts that follow and for later
 * tests.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.Design.AlarmsAndEvents;
using PropertyGridHost;
using Xunit;
using static BriviNex.Tests.Design.EditorTests;
using DARecentValues = BriviNex.EasyOpc.Design.DataAccess.RecentValues;

namespace BriviNex.Tests.Design
{
    /// <summary>
    /// The OPC Classic editors over the stand-in servers, each given what Mono's PropertyGrid gives it.
    /// </summary>
    public class ClassicEditorTests
    {
        /// <summary>
        /// Single throws on zero or several ListViews, so every box read through these helpers must
        /// hold exactly one list.
        /// </summary>
        private static ListView List(Form box) => All(box).OfType<ListView>().Single();

        /// <summary>
        /// Only the first column is read here; tests that check other columns go through SubItems.
        /// </summary>
        private static string[] Rows(Form box) => List(box).Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();

        /// <summary>
        /// Row texts must be unique, because Single fails on a duplicate; the row is selected
        /// before OK, so the editor can read it when the box closes.
        /// </summary>
        private static void Pick(Form box, string text)
        {
            List(box).Items.Cast<ListViewItem>().Single(item => item.Text == text).Selected = true;
            Click(box, "OK");
        }

        /// <summary>
        /// The error label is found by colour alone: exactly one label must have a ForeColor equal
        /// to Color.Red.
        /// </summary>
        private static string Error(Form box) => All(box).OfType<Label>().Single(label => label.ForeColor == Color.Red).Text;

        /// <summary>
        /// Drops the list down for a user who acts on it; a child of the grid, as Mono's editor service is.
        /// </summary>
        private class DropDown : Control, IWindowsFormsEditorService
        {
            /// <summary>
            /// The test's user actions, run on the list that the editor drops down, and reassigned
            /// between edits of the same property.
            /// </summary>
            public Action<ListBox> User;
            public bool Closed;
            /// <summary>
            /// Closed is reset before the action and checked after it, so each action must make the
            /// editor call CloseDropDown before DropDownControl returns.
            /// </summary>
            public void DropDownControl(Control control) { Closed = false; User((ListBox)control); Assert.True(Closed); }
            public void CloseDropDown() => Closed = true;
            /// <summary>
            /// Throwing makes a test fail if the editor asks for a modal dialog instead of a
            /// drop-down.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => throw new NotSupportedException();
        }

        [Fact]
        public void ThePropertyEditor_ListsTheItemsProperties_ReturnsThePickedOne_AndShowsTheServersError()
        {
            UIThread.Run(() => InGrid(new DAValues(), grid =>
            {
                var values = (DAValues)grid.SelectedObject;
                // The returned value is written back, so that the later Assert.Same compares
                // against the object that the grid now holds.
                ModalBoxes.Run(() => values.PropertyId = (DAPropertyId)Edit(grid, "PropertyId"), box =>
                {
                    Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "100", "101" }, Rows(box));
                    // Items[7] is the eighth row, "101"; SubItems[3] is its fourth column.
                    Assert.Equal("Rises by 1 a second from 0 to 100, then starts again", List(box).Items[7].SubItems[3].Text);
                    Pick(box, "101");
                });
                Assert.Equal(101, values.PropertyId.InternalValue);
                // The pick is also kept as the recent property.
                Assert.Equal(101, DARecentValues.PropertyDescriptor.PropertyId.InternalValue);

                values.ServerDescriptor = new ServerDescriptor("opcda:Nowhere.Server.1");
                // On Cancel the editor returns the very same object, not an equal copy.
                ModalBoxes.Run(() => Assert.Same(values.PropertyId, Edit(grid, "PropertyId")), box =>
                {
                    Assert.Equal("No server \"Nowhere.Server.1\" answers on this machine.", Error(box));
                    Click(box, "Cancel");
                });
            }));
        }

        [Fact]
        public void TheCategoryEditor_ListsTheCategoriesOfEachEventType_AndShowsTheServersError()
        {
            UIThread.Run(() => InGrid(new AEValues(), grid =>
            {
                // The editor returns the category id as a long, so the expected value is 4L.
                ModalBoxes.Run(() => Assert.Equal(4L, Edit(grid, "CategoryId")), box =>
                {
                    // The second column holds each category's event type: five categories, three
                    // of them of the Condition type.
                    Assert.Equal(new[] { "Simple", "Tracking", "Condition", "Condition", "Condition" }, List(box).Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text));
                    Pick(box, "4");
                });
                ((AEValues)grid.SelectedObject).ServerDescriptor = new ServerDescriptor("opcae://plc-host.example/BriviNex.KitEventServer.2");
                // The 4 picked above was only asserted and never assigned, so the object's
                // CategoryId is unchanged and Cancel returns it as 0L.
                ModalBoxes.Run(() => Assert.Equal(0L, Edit(grid, "CategoryId")), box =>
                {
                    Assert.Equal("No server \"BriviNex.KitEventServer.2\" answers on \"plc-host.example\".", Error(box));
                    Click(box, "Cancel");
                });
            }));
        }

        [Fact]
        public void TheConditionAndAttributeEditors_ListThoseOfTheObjectsCategory_AndAnotherCategoryChosen()
        {
            UIThread.Run(() => InGrid(new AEValues { CategoryId = 5 }, grid =>
            {
                ModalBoxes.Run(() => Assert.Equal("Valve Position", Edit(grid, "ConditionName")), box =>
                {
                    // The object's CategoryId 5 preselects its category, whose description the
                    // combo box shows.
                    Assert.Equal("Discrete", All(box).OfType<ComboBox>().Single().Text);
                    Assert.Equal(new[] { "Pump Failure", "Valve Position" }, Rows(box));
                    Pick(box, "Valve Position");
                });
                // The box first lists the attributes of category 5, then those of the category
                // chosen in it; the editor returns 7 from that other category, though the object
                // stays on 5.
                ModalBoxes.Run(() => Assert.Equal(7L, Edit(grid, "AttributeId")), box =>
                {
                    Assert.Equal(new[] { "8" }, Rows(box));
                    ComboBox categories = All(box).OfType<ComboBox>().Single();
                    // Assigning SelectedItem is enough to refresh the list; no click is needed.
                    categories.SelectedItem = categories.Items.Cast<AECategoryElement>().Single(category => category.Description == "Deviation");
                    Assert.Equal(new[] { "5", "7" }, Rows(box));
                    Pick(box, "7");
                });
            }));
        }

        [Fact]
        public void TheConditionEditor_AnotherCategoryWithoutTheSelectedRow_DisablesOK()
        {
            UIThread.Run(() => InGrid(new AEValues { CategoryId = 5, ConditionName = "Valve Position" }, grid =>
            {
                // The flag is read inside the box callback, because the box is closed before the
                // outer assert runs.
                bool okEnabled = true;
                ModalBoxes.Run(() => Assert.Equal("Valve Position", Edit(grid, "ConditionName")), box =>
                {
                    ComboBox categories = All(box).OfType<ComboBox>().Single();
                    // The other category's conditions do not include the preselected "Valve
                    // Position", which leaves OK with no row to confirm.
                    categories.SelectedItem = categories.Items.Cast<AECategoryElement>().Single(category => category.Description == "Deviation");
                    okEnabled = ButtonOf(box, "OK").Enabled;
                    Click(box, "Cancel");
                });
                Assert.False(okEnabled);
            }));
        }

        [Fact]
        public void TheSubconditionDropDown_ListsTheConditions_OneClickChoosesAndEscapeKeepsTheOldValue()
        {
            // Made outside the lambda, so both edits below share one drop-down.
            var dropDown = new DropDown();
            UIThread.Run(() => InGrid(new AEValues { CategoryId = 5, ConditionName = "Valve Position", SubconditionName = "Closed" }, grid =>
            {
                grid.Controls.Add(dropDown);
                // Escape closes the list without a choice, and the old value "Closed" comes back.
                dropDown.User = list => Key(list, Keys.Escape);
                Assert.Equal("Closed", Edit(grid, "SubconditionName", dropDown));
                dropDown.User = list =>
                {
                    Assert.Equal(new[] { "Open", "Closed", "Moving" }, list.Items.Cast<string>());
                    // A single selection change both chooses and closes, since DropDown asserts
                    // that CloseDropDown was called.
                    list.SelectedIndex = 2;
                };
                Assert.Equal("Moving", Edit(grid, "SubconditionName", dropDown));

                // Without the grid's editor service there is no drop-down: the value stays.
                var editor = (UITypeEditor)TypeDescriptor.GetProperties(typeof(AEValues))["SubconditionName"].GetEditor(typeof(UITypeEditor));
                // Null context and an empty ServiceContainer.
                Assert.Equal("Closed", editor.EditValue(null, new ServiceContainer(), "Closed"));
            }));
        }

        [Fact]
        public void TheAreaOrSourceEditor_BrowsesAreasAndSources_AndSelectsTheObjectsNodeFirst()
        {
            UIThread.Run(() => InGrid(new AEValues(), grid =>
            {
                var values = (AEValues)grid.SelectedObject;
                ModalBoxes.Run(() => values.NodeDescriptor = (AENodeDescriptor)Edit(grid, "NodeDescriptor"), box =>
                {
                    TreeView tree = All(box).OfType<TreeView>().Single();
                    Assert.Equal(new[] { "Plant", "Utilities" }, tree.Nodes.Cast<TreeNode>().Select(node => node.Text));
                    // Children appear only once a node is expanded, so each level is expanded
                    // before it is read.
                    tree.Nodes[0].Expand();
                    Assert.Equal(new[] { "Tank Farm", "Boiler House", "Control Room" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text));
                    tree.Nodes[0].Nodes[1].Expand();
                    // The second child of the second child of the first root, which the assert
                    // below shows to be "Plant/Boiler House/Feed Pump".
                    tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[1];
                    Click(box, "OK");
                });
                Assert.Equal("Plant/Boiler House/Feed Pump", values.NodeDescriptor.QualifiedName);

                ModalBoxes.Run(() => Assert.Same(values.NodeDescriptor, Edit(grid, "NodeDescriptor")), box =>
                {
                    // The tree opens with the object's current node already selected.
                    Assert.Equal("Feed Pump", All(box).OfType<TreeView>().Single().SelectedNode.Text);
                    Click(box, "Cancel");
                });
            }));
        }

        /// <summary>
        /// An object with a server and a condition, but no category.
        /// </summary>
        private class ConditionOfServer
        {
            /// <summary>
            /// The object has a server but no CategoryId for the condition editor to read.
            /// </summary>
            public ServerDescriptor ServerDescriptor { get; } = new ServerDescriptor("opcae:BriviNex.KitEventServer.2");

            /// <summary>
            /// The editor is attached here by attribute, since the object is not a library type.
            /// </summary>
            [Editor(typeof(AEConditionEditor), typeof(UITypeEditor))]
            public string ConditionName { get; set; }
        }

        [Fact]
        public void AERecentValues_KeepACopyOfTheNode_AndTheCategoryUsedLastServesAnObjectWithout()
        {
            var node = new AENodeDescriptor("Utilities/Compressor");
            RecentValues.NodeDescriptor = node;
            // The setter stores a copy, not the given instance.
            Assert.NotSame(node, RecentValues.NodeDescriptor);
            Assert.Equal("Utilities/Compressor", RecentValues.NodeDescriptor.QualifiedName);
            RecentValues.NodeDescriptor = null;
            Assert.Null(RecentValues.NodeDescriptor);

            // Set before the edit, so the condition editor has a category to start from for an
            // object without one.
            RecentValues.CategoryId = 4;
            UIThread.Run(() => InGrid(new ConditionOfServer(), grid => ModalBoxes.Run(() => Edit(grid, "ConditionName"), box =>
            {
                // The combo box opens on category 4 taken from RecentValues.
                Assert.Equal("Deviation", All(box).OfType<ComboBox>().Single().Text);
                Pick(box, "Deviation");
            })));
            // The picked condition is kept as the recent condition name.
            Assert.Equal("Deviation", RecentValues.ConditionName);
        }
    }
}
