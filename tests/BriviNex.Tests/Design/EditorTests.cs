/*
 * Drives the OPC UA and shared type editors, and the time-span input that the millisecond editors
 * drop down. Edit finds a named item anywhere in a PropertyGrid's item tree, makes it the selected
 * item and the editor's context, and supplies an editor service. That service is either the one
 * the grid holds or one that the test gives, such as DropDown, which runs a test's input on the
 * dropped-down TimeSpanInput. Control-tree walks find buttons, labels, lists and trees inside
 * modal boxes, and Key raises the protected OnKeyDown by reflection. ClassicEditorTests imports
 * these helpers statically. RecentValues is static, so values set in one test carry into the
 * others.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.IdentityModel.User;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.ObjectSpace;
using BriviNex.EasyOpc.DataAccess.OperationModel;
using BriviNex.EasyOpc.Design;
using BriviNex.EasyOpc.Forms.Browsing;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpc.UA.AddressSpace;
using BriviNex.EasyOpc.UA.Design;
using BriviNex.EasyOpc.UA.Forms.Browsing;
using BriviNex.EasyOpc.UA.OperationModel;
using PropertyGridHost;
using Xunit;
using RecentValues = BriviNex.EasyOpc.UA.Design.RecentValues;

namespace BriviNex.Tests.Design
{
    /// <summary>
    /// The type editors, each given what Mono's PropertyGrid gives it: the grid item as the
    /// context, and a service container with the grid's editor service as the provider.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Depth-first: each child comes before its own descendants, in the order of the Controls
        /// collection.
        /// </summary>
        internal static IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));

        /// <summary>
        /// Walks the grid item tree the same way, so items below categories and expanded properties
        /// are included.
        /// </summary>
        internal static IEnumerable<GridItem> Items(GridItem item) =>
            item.GridItems.Cast<GridItem>().SelectMany(child => new[] { child }.Concat(Items(child)));

        /// <returns>The value that the editor of the property gives, as its grid button starts it.</returns>
        internal static object Edit(PropertyGrid grid, string propertyName, IWindowsFormsEditorService editorService = null)
        {
            // Climbs to the root first, so a property in any category is found, not only the
            // selected item's siblings.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            // The assignment's value is the found GridItem; the grid's item is cast to the
            // context. Single throws if two items share the label.
            var context = (ITypeDescriptorContext)(grid.SelectedGridItem = Items(root).Single(item => item.Label == propertyName));
            var provider = new ServiceContainer();
            // Without a given service, exactly one control in the grid must implement
            // IWindowsFormsEditorService. A test that adds another must pass its own, as the
            // subcondition test does.
            provider.AddService(typeof(IWindowsFormsEditorService), editorService ?? All(grid).OfType<IWindowsFormsEditorService>().Single());
            var editor = (UITypeEditor)context.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            // The current value is read from the selected grid item, as the grid would pass it.
            return editor.EditValue(context, provider, grid.SelectedGridItem.Value);
        }

        internal static void InGrid(object selectedObject, Action<PropertyGrid> action)
        {
            // The form holds only the grid, so Controls[0] is that grid; disposing the form ends
            // the edit session even when the action throws.
            using (var form = new Form { Controls = { new PropertyGrid { SelectedObject = selectedObject } } })
            {
                form.Show();
                action((PropertyGrid)form.Controls[0]);
            }
        }

        /// <summary>
        /// Texts match exactly, including '&amp;' mnemonics, hence "&amp;Discover".
        /// </summary>
        internal static Button ButtonOf(Form box, string text) => All(box).OfType<Button>().Single(button => button.Text == text);

        internal static void Click(Form box, string text) => ButtonOf(box, text).PerformClick();

        /// <summary>
        /// OnKeyDown is protected; invoking it raises KeyDown directly, with no focus or window
        /// message needed.
        /// </summary>
        internal static void Key(Control control, Keys key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });

        /// <summary>
        /// Drops the time span input down for a user who enters a time and closes it (the grid's own
        /// drop-down loop starves a test's timer).
        /// </summary>
        private class DropDown : IWindowsFormsEditorService
        {
            /// <summary>
            /// CloseDropDown clears this, which is how EditTime checks that the editor closed the
            /// drop-down.
            /// </summary>
            public Action<TimeSpanInput, List<NumericUpDown>> Enter;
            /// <summary>
            /// The NumericUpDown children are taken in Controls order: days, hours, minutes,
            /// seconds and milliseconds. The split asserted below shows that 90061001 becomes 1 in
            /// each unit.
            /// </summary>
            public void DropDownControl(Control control) => Enter((TimeSpanInput)control, control.Controls.OfType<NumericUpDown>().ToList());
            public void CloseDropDown() => Enter = null;
            public DialogResult ShowDialog(Form dialog) => throw new NotSupportedException();
        }

        private static object EditTime(PropertyGrid grid, string propertyName, Action<TimeSpanInput, List<NumericUpDown>> enter)
        {
            var dropDown = new DropDown { Enter = enter };
            object value = Edit(grid, propertyName, dropDown);
            // Fails if the input returned without the editor calling CloseDropDown.
            Assert.Null(dropDown.Enter);
            return value;
        }

        [Fact]
        public void TheHost_EditsAUserIdentity_AndCancelKeepsTheOldOne()
        {
            UIThread.Run(() => InGrid(new EditedValues(), grid =>
            {
                object identity = null;
                ModalBoxes.Run(() => identity = Edit(grid, "UserIdentity"), box =>
                {
                    All(box).OfType<RadioButton>().Single(radio => radio.Text.Contains("User name")).Checked = true;
                    List<TextBox> textBoxes = All(box).OfType<TextBox>().ToList();
                    textBoxes[0].Text = "operator";
                    textBoxes[1].Text = "secret";
                    Click(box, "OK");
                });
                Assert.Equal(new[] { "operator", "secret" }, new[] { ((UserIdentity)identity).UserName, ((UserIdentity)identity).Password });

                ((EditedValues)grid.SelectedObject).UserIdentity = (UserIdentity)identity;
                ModalBoxes.Run(() => Assert.Same(identity, Edit(grid, "UserIdentity")), box => Click(box, "Cancel"));
                // Without a service provider there is nothing to edit with, and the value stays.
                Assert.Same(identity, new BriviNex.BaseLib.Design.UserIdentityEditor().EditValue(null, identity));
            }));
        }

        [Fact]
        public void Milliseconds_AreEnteredAsUnits_OrDisabled_EnterAcceptsThemAndEscapeNot()
        {
            // Only the editor type of these two properties is checked; no edit is run on them.
            Assert.IsType<OpcNonZeroMillisecondsInt32Editor>(TypeDescriptor.GetProperties(typeof(DASubscribeParameters))["UpdateRate"].GetEditor(typeof(UITypeEditor)));
            Assert.IsType<OpcNonZeroMillisecondsInt32Editor>(TypeDescriptor.GetProperties(typeof(UAMonitoringParameters))["SamplingInterval"].GetEditor(typeof(UITypeEditor)));
            UIThread.Run(() => InGrid(new EditedValues(), grid =>
            {
                // 1 minute and 30 seconds give 60000 + 30000 = 90000 ms.
                Assert.Equal(90000, EditTime(grid, "Timeout", (input, units) => { units[2].Value = 1; units[3].Value = 30; Key(units[3], Keys.Enter); }));
                // Checking the disable box yields the disabled value -1, whatever the units hold.
                Assert.Equal(-1, EditTime(grid, "Timeout", (input, units) => { input.Controls.OfType<CheckBox>().Single().Checked = true; Key(units[0], Keys.Enter); }));
                // Escape discards the entered milliseconds, so the old 1000.0 stays. With Enter
                // the old whole second remains and 250.5 ms is added, giving 1250.5.
                Assert.Equal(1000.0, EditTime(grid, "PublishingInterval", (input, units) => { units[4].Value = 250.5m; Key(units[4], Keys.Escape); }));
                Assert.Equal(1250.5, EditTime(grid, "PublishingInterval", (input, units) => { units[4].Value = 250.5m; Key(units[4], Keys.Enter); }));
            }));
        }

        [Fact]
        public void Milliseconds_TypedIntoTheUnits_CountAtTheFirstKeystroke()
        {
            UIThread.Run(() => InGrid(new EditedValues(), grid =>
                Assert.Equal(90000, EditTime(grid, "Timeout", (input, units) => { units[2].Text = "1"; units[3].Text = "30"; Key(units[3], Keys.Enter); }))));
        }

        [Fact]
        public void TimeSpanInput_SplitsAndAddsUpUnits_KeepsTheRange_AndRoundsTheLastUnit()
        {
            UIThread.Run(() =>
            {
                using (var input = new TimeSpanInput { MinValue = 1, MaxValue = 100000000, AllowDisabling = true, DisabledValue = -1 })
                {
                    // 86400000 + 3600000 + 60000 + 1000 + 1 = 90061001, so each unit holds 1.
                    input.Value = 90061001;
                    Assert.Equal(new decimal[] { 1, 1, 1, 1, 1 }, input.Controls.OfType<NumericUpDown>().Select(unit => unit.Value));
                    Assert.Equal(90061001, input.Value);
                    input.Value = 0;
                    // 0 is below MinValue and is raised to 1.
                    Assert.Equal(1, input.Value);
                    input.Controls.OfType<NumericUpDown>().First().Value = 2;
                    // The value was 1 ms. Two days make 172800001 ms, above MaxValue, so the value
                    // is clamped to 100000000.
                    Assert.Equal(100000000, input.Value);
                    input.Value = -1;
                    Assert.True(input.Controls.OfType<CheckBox>().Single().Checked);
                    Assert.Equal(-1, input.Value);
                    input.Value = 1.6;
                    // The fraction is rounded in the last unit: 1.6 ms becomes 2.
                    Assert.Equal(2, input.Value);
                }
            });
        }

        [Fact]
        public void RecentValues_KeepCopies_AndTheHostOutlivesTheEndpoint()
        {
            var endpoint = new UAEndpointDescriptor("opc.tcp://localhost:4841");
            RecentValues.EndpointDescriptor = endpoint;
            // Changing the original afterwards must not reach the stored copy.
            endpoint.Host = "elsewhere";
            Assert.Equal("localhost", RecentValues.Host);
            RecentValues.Host = "plc-host";
            // Setting Host rewrites the stored endpoint's host and keeps its port.
            Assert.Equal("opc.tcp://plc-host:4841", RecentValues.EndpointDescriptor.UrlString);
            RecentValues.EndpointDescriptor = null;
            // Clearing the endpoint keeps the host, which is shared as the base library's recent
            // computer name.
            Assert.Equal("plc-host", BriviNex.BaseLib.Design.RecentValues.ComputerName);
            RecentValues.Host = null;
            Assert.Null(RecentValues.Host);
        }

        [Fact]
        public void TheEndpointAndNodeEditors_DiscoverAHostsEndpoints_AndBrowseTheItemsEndpoint()
        {
            UIThread.Run(() => InGrid(new UAMonitoredItemArguments(), grid =>
            {
                var item = (UAMonitoredItemArguments)grid.SelectedObject;
                string error = null;
                ModalBoxes.Run(() => item.EndpointDescriptor = (UAEndpointDescriptor)Edit(grid, "EndpointDescriptor"), box =>
                {
                    ComboBox host = All(box).OfType<ComboBox>().Single();
                    host.Text = "plc-host.example";
                    Click(box, "&Discover");
                    // The error is read now, before the second Discover replaces what the box
                    // shows.
                    error = All(box).OfType<Label>().Single(label => label.ForeColor == Color.Red).Text;
                    host.Text = "localhost";
                    Click(box, "&Discover");
                    // A new descriptor is assigned, so the list must find its entry by equality
                    // rather than by reference.
                    All(box).OfType<ListBox>().Single().SelectedItem = new UAEndpointDescriptor("opc.tcp://localhost:53530/OPCUA/SimulationServer");
                    Click(box, "OK");
                });
                Assert.Equal("No discovery server answers on the host \"plc-host.example\".", error);
                Assert.Equal("opc.tcp://localhost:53530/OPCUA/SimulationServer", RecentValues.EndpointDescriptor.UrlString);

                // The item's own endpoint, not the one used last, is browsed.
                item.EndpointDescriptor = "opc.tcp://localhost:4841";
                ModalBoxes.Run(() => item.NodeDescriptor = (UANodeDescriptor)Edit(grid, "NodeDescriptor"), box =>
                {
                    TreeView tree = All(box).OfType<TreeView>().Single();
                    // The tree opens with one node expanded, the item's own endpoint; its second
                    // child is picked.
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(node => node.IsExpanded).Nodes[1];
                    Click(box, "OK");
                });
                Assert.Equal("ns=4;s=GVL_dynamic.dyn_BOOLx", item.NodeDescriptor.NodeIdExpandedText);
            }));
        }

        [Fact]
        public void TheEndpointEditor_DiscoverOnAnUnknownHost_DisablesOK_AndCancelKeepsTheOldEndpoint()
        {
            UIThread.Run(() => InGrid(new UAMonitoredItemArguments { EndpointDescriptor = "opc.tcp://localhost:4840" }, grid =>
            {
                var item = (UAMonitoredItemArguments)grid.SelectedObject;
                bool okEnabled = true;
                ModalBoxes.Run(() => Assert.Same(item.EndpointDescriptor, Edit(grid, "EndpointDescriptor")), box =>
                {
                    All(box).OfType<ComboBox>().Single().Text = "nosuchhost";
                    Click(box, "&Discover");
                    // Read before Cancel, while the box still shows the failed discovery.
                    okEnabled = ButtonOf(box, "OK").Enabled;
                    Click(box, "Cancel");
                });
                Assert.False(okEnabled);
            }));
        }

        [Fact]
        public void TheHost_GetsAnEndpointUrl_AndAddsAndRemovesNodeIdsAndMonitoredItems_InItsOwnCollections()
        {
            UIThread.Run(() => InGrid(new EditedValues(), grid =>
            {
                // The endpoint URL editor discovers on the recent host, so it is set first.
                RecentValues.Host = "localhost";
                ModalBoxes.Run(() => Assert.Equal("opc.tcp://localhost:4840", Edit(grid, "EndpointUrl")), box => { All(box).OfType<ListBox>().Single().SelectedIndex = 1; Click(box, "OK"); });

                var values = (EditedValues)grid.SelectedObject;
                values.NodeIds.Add(new UANodeId { ExpandedText = "ns=4;s=Old" });
                ModalBoxes.Run(() => Assert.Same(values.NodeIds, Edit(grid, "NodeIds")), box =>
                {
                    // The node id collection editor hides its Up and Dn buttons.
                    Assert.DoesNotContain(All(box).OfType<Button>(), button => button.Visible && (button.Text == "Up" || button.Text == "Dn"));
                    Click(box, "Add");
                    ((UANodeId)All(box).OfType<PropertyGrid>().Single().SelectedObject).ExpandedText = "ns=4;s=Register";
                    // Only the box's direct children are searched here, which picks out the member
                    // list among nested lists.
                    ListBox members = box.Controls.OfType<ListBox>().Single();
                    // Clearing first leaves only the first member, the old "ns=4;s=Old", selected
                    // for Remove.
                    members.ClearSelected();
                    members.SelectedIndex = 0;
                    Click(box, "Remove");
                    Click(box, "OK");
                });
                Assert.Equal(new[] { "ns=4;s=Register" }, values.NodeIds.Select(id => id.ExpandedText));

                ModalBoxes.Run(() => Assert.Same(values.MonitoredItems, Edit(grid, "MonitoredItems")), box => { Click(box, "Add"); Click(box, "OK"); });
                // Add on this collection creates a UAMonitoredItemArguments.
                Assert.IsType<UAMonitoredItemArguments>(values.MonitoredItems.Single());
            }));
        }

        [Fact]
        public void TheElementTypesAndDANodes_PaintTheirIcons_AndANamelessNodeGrey()
        {
            // Paints the type's value into a 20×16 bitmap with no context and samples its centre
            // pixel.
            Color Paint(Type type, object value)
            {
                using (var bitmap = new Bitmap(20, 16))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    ((UITypeEditor)TypeDescriptor.GetEditor(type, typeof(UITypeEditor))).PaintValue(new PaintValueEventArgs(null, value, graphics, new Rectangle(0, 0, 20, 16)));
                    return bitmap.GetPixel(10, 8);
                }
            }
            Assert.Equal(Color.FromArgb(0x80, 0x80, 0x80), Paint(typeof(OpcElementType), OpcElementType.Server));
            Assert.Equal(Color.FromArgb(0x30, 0xc0, 0xc0), Paint(typeof(UAElementType), UAElementType.Endpoint));
            Assert.Equal(Color.FromArgb(0x30, 0xa0, 0x30), Paint(typeof(IDANode), new DANodeElement("Ramp", "Demo.Ramp", false)));
            Color grey = Paint(typeof(IDANode), new DANodeElement("", "", true));
            // A nameless node must paint opaque grey, with equal red, green and blue; the exact
            // shade is not fixed.
            Assert.True(grey.A == 255 && grey.R == grey.G && grey.G == grey.B);
        }
    }
}
