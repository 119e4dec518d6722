/*
 * Checks PointEditorControl's rules on the UI thread against DA and UA connectivities. The
 * connectivity decides the point type, and a node selected in the browse tree fills the point.
 * UpdatePoint copies only the valid edits from the fields of the control's single TableLayoutPanel
 * into the existing point. The last test writes one editor's user settings inside a Page element
 * and reads them into a second editor to show that they round-trip.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The point editor's rules, on the stand-in servers.
    /// </summary>
    public class PointEditorControlTests
    {
        /// <summary>
        /// Field order is not relied on; the test below tells the fields apart by their text.
        /// </summary>
        private static List<TextBox> Fields(Control editor) =>
            editor.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().ToList();

        [Fact]
        public void TheConnectivity_GivesThePointType_AndEachChangeOfItIsRaised()
        {
            UIThread.Run(() =>
            {
                using (var editor = new PointEditorControl())
                using (var daConnectivity = new DAConnectivity())
                using (var uaConnectivity = new UAConnectivity())
                {
                    var changes = new List<string>();
                    // Records the property name and the point type at each raise; a null type
                    // gives an empty name.
                    editor.PointTypeChanged += (sender, e) => changes.Add(e.PropertyName + " " + editor.PointType?.Name);

                    editor.Connectivity = daConnectivity;
                    // Setting a DA point while on DA raises nothing, which is why only three
                    // entries are expected.
                    editor.Point = new DAItemPoint();
                    editor.Connectivity = uaConnectivity;
                    // Without a connectivity the point type becomes null.
                    editor.Connectivity = null;

                    Assert.Equal(new[] { "PointType DAItemPoint", "PointType UANodePoint", "PointType " }, changes);
                }
            });
        }

        [Fact]
        public void ABrowsedItemFillsThePoint_AndUpdatePointWritesOnlyValidEditedFields()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var connectivity = new DAConnectivity())
                {
                    var editor = new PointEditorControl { Connectivity = connectivity, Dock = DockStyle.Fill };
                    form.Controls.Add(editor);
                    form.Show();
                    var tree = editor.Controls.OfType<PointBrowseControl>().Single();
                    // Expands the server, then its first child, and selects the Ramp leaf, which
                    // sets editor.Point.
                    TreeNode server = tree.Nodes.Cast<TreeNode>().Single(node => node.Text == "opcda:BriviNex.KitServer.2");
                    server.Expand();
                    server.Nodes[0].Expand();
                    tree.SelectedNode = server.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == "Ramp");

                    var point = (DAItemPoint)editor.Point;
                    // The browsed point keeps the browse path as well as the item ID.
                    Assert.Equal("Demo/Ramp", point.ItemDescriptor.BrowsePath.ToString());
                    List<TextBox> fields = Fields(editor);
                    // Sorted, because the order of the fields is unknown.
                    Assert.Equal(new[] { "Demo.Ramp", "opcda:BriviNex.KitServer.2" }, fields.Select(f => f.Text).OrderBy(t => t));

                    TextBox itemField = fields.Single(f => f.Text == "Demo.Ramp");
                    TextBox serverField = fields.Single(f => f.Text != "Demo.Ramp");
                    itemField.Text = "Demo.Counter";
                    // A blank server URL is invalid while the new item ID is valid, so validating
                    // all children reports false.
                    serverField.Text = " ";
                    Assert.False(editor.ValidateChildren());
                    // Only the valid item field is written, into the same point object; the new
                    // item ID drops the browse path, and the server keeps its URL.
                    editor.UpdatePoint();

                    Assert.Same(point, editor.Point);
                    Assert.Equal("Demo.Counter", point.ItemDescriptor.ItemId);
                    Assert.Null(point.ItemDescriptor.BrowsePath);
                    Assert.Equal("opcda:BriviNex.KitServer.2", point.ServerDescriptor.UrlString);
                }
            });
        }

        [Fact]
        public void UserSettings_BringBackThePointTypeAndFields()
        {
            UIThread.Run(() =>
            {
                using (var saved = new PointEditorControl())
                using (var loaded = new PointEditorControl())
                using (var connectivity = new UAConnectivity())
                {
                    saved.Connectivity = connectivity;
                    saved.Point = new UANodePoint { EndpointDescriptor = "opc.tcp://localhost:4841", NodeDescriptor = "ns=4;s=GVL_dynamic.dyn_BOOL" };
                    var text = new StringWriter();
                    using (XmlWriter writer = XmlWriter.Create(text))
                    {
                        // Settings are written inside an outer element, so loading must start on
                        // its first child and stop at its end.
                        writer.WriteStartElement("Page");
                        saved.SaveUserSettings(writer);
                        writer.WriteEndElement();
                    }

                    // The loaded editor gets the same UA connectivity before loading, matching the
                    // UA point that was saved.
                    loaded.Connectivity = connectivity;
                    using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
                    {
                        // MoveToContent lands on Page, and Read steps to its first child, where
                        // LoadUserSettings starts.
                        reader.MoveToContent();
                        reader.Read();
                        loaded.LoadUserSettings(reader);
                        // LoadUserSettings must consume exactly its own content, leaving the
                        // reader on Page's end tag.
                        Assert.Equal(XmlNodeType.EndElement, reader.NodeType);
                    }

                    var point = (UANodePoint)loaded.Point;
                    Assert.Equal("opc.tcp://localhost:4841", point.EndpointDescriptor.UrlString);
                    Assert.Equal("ns=4;s=GVL_dynamic.dyn_BOOL", point.NodeDescriptor.NodeIdExpandedText);
                }
            });
        }
    }
}
