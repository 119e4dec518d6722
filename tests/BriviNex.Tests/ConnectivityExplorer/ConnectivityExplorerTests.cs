/*
 * Drives the Connectivity Explorer's main window end to end on the UI thread, using
 * ExplorerWindow's static helpers to run it, click its menus and find its controls. Run is passed
 * true where a first-start layout is expected and false where a saved one comes back. Points are
 * chosen by selecting nodes in a browse tree, and rows are checked in the LivePointDataView's list
 * view. Pages are closed by climbing to their navigator and clicking its Close item, and modal
 * boxes from menu commands are answered in ModalBoxes.Run callbacks. The layout test runs the
 * window three times, each run checking what the previous one left.
 */
using System.Linq;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.BaseLib.Forms.Connectivity.Data;
using BriviNex.BaseLib.Forms.Krypton.Docking;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using BriviNex.BaseLib.Forms.Navigation;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;
using BriviNex.Tests.EasyOpcFormsTestApp;
using ConnectivityExplorer;
using Xunit;
using static BriviNex.Tests.ConnectivityExplorer.ExplorerWindow;

namespace BriviNex.Tests.ConnectivityExplorer
{
    /// <summary>
    /// The Connectivity Explorer's jobs, through its main window, on the stand-in servers.
    /// </summary>
    public class ConnectivityExplorerTests
    {
        /// <summary>
        /// Text of the DA server's root node and of the UA endpoint's node in the browse trees.
        /// </summary>
        private const string KitServer = "opcda:BriviNex.KitServer.2";
        private const string UASimulation = "opc.tcp://localhost:53530/OPCUA/SimulationServer";

        /// <summary>
        /// The control itself counts; if no ancestor has type T, Parent becomes null and the next
        /// loop pass throws a NullReferenceException.
        /// </summary>
        private static T Ancestor<T>(Control control) where T : Control
        {
            while (!(control is T))
                control = control.Parent;
            return (T)control;
        }

        /// <summary>
        /// Requires exactly one data view in the window, holding exactly one list view.
        /// </summary>
        private static ListView Rows(Form form) => All<LivePointDataView>(form).Single().Controls.OfType<ListView>().Single();

        /// <summary>
        /// Matches the navigator's Close item by Name, not by its displayed text.
        /// </summary>
        private static void CloseButton(KryptonNavigator navigator) =>
            navigator.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Name == "Close").PerformClick();

        [Fact]
        public void FirstStart_DocksThePointEditorLeft_AndAddRowAddsALiveRowOfItsPoint_WhileTheParametersEditorIsOpen()
        {
            UIThread.Run(() => Run(true, form =>
            {
                PointEditorControl editor = All<PointEditorControl>(form).Single();
                // On a first start the point editor's navigator is docked to the left.
                Assert.Equal(DockStyle.Left, Ancestor<KryptonNavigator>(editor).Dock);
                TestAppMenu.SelectNode(editor.Controls.OfType<PointBrowseControl>().Single(), KitServer, "Demo", "Ramp");

                Click(form, "Points", "Add Row");
                ListView rows = Rows(form);
                // Waits up to 10 s for the value cell to fill; the first column joins the server
                // and the item ID with a space.
                TestAppMenu.PumpWhile(() => rows.Items[0].SubItems[1].Text.Length == 0, 10000);
                Assert.Equal(KitServer + " Demo.Ramp", rows.Items.Cast<ListViewItem>().Single().Text);
                Assert.True(double.Parse(rows.Items[0].SubItems[1].Text) >= 0);

                // The parameters editor's parent is its page; the page is selected first so that
                // the navigator's Close acts on it.
                var parametersPage = (KryptonPage)All<ParametersEditorPageControl>(form).Single().Parent;
                Ancestor<KryptonNavigator>(parametersPage).SelectedPage = parametersPage;
                CloseButton(Ancestor<KryptonNavigator>(parametersPage));
                // Idle is raised twice before the check, so the menu's enabled state is refreshed
                // after the editor closes.
                Application.RaiseIdle(System.EventArgs.Empty);
                Application.RaiseIdle(System.EventArgs.Empty);
                // Menu items are matched by Tag, so the check does not depend on their text.
                Assert.False(form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>())
                    .Single(item => (string)item.Tag == "AddRow").Enabled);
            }));
        }

        [Fact]
        public void SwitchingToUA_PushesItIntoTheEditors_AndEventRecordsFloatsAndListsIt()
        {
            UIThread.Run(() => Run(true, form =>
            {
                Click(form, "View", "Event Records");
                // The toolbar's only combo box chooses the connectivity, and index 1 is UA, as the
                // checks below show; DoEvents runs the queued messages before those checks.
                form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripComboBox>()).Single().SelectedIndex = 1;
                Application.DoEvents();

                Assert.IsType<UANodePoint>(All<PointEditorControl>(form).Single().Point);
                Assert.Equal(typeof(UANodePoint), All<PointEditorControl>(form).Single().PointType);
                Assert.IsType<UAConnectivity>(form.ActiveConnectivity);
                EventsPropertyGridPanel panel = All<EventsPropertyGridPanel>(form).Single();
                // The records panel lives in a form other than the main window, so it is floating.
                Assert.NotSame(form, panel.FindForm());
                ListView records = Descendants(panel).OfType<ListView>().Single();
                // Exactly two records, numbered from 1: the connectivity change and the log entry
                // it caused.
                Assert.Equal(new[] { "#1 ActiveConnectivityChanged: System.EventArgs", "#2 LogEntry: Information: The active connectivity is OPC UA." },
                    records.Items.Cast<ListViewItem>().Select(item => item.Text));
                // The log entry carries an icon.
                Assert.True(records.Items[1].ImageIndex >= 0);

                // Closed by its close button, then by its window's, the page comes back with its records.
                CloseButton(Ancestor<KryptonNavigator>(panel));
                Click(form, "View", "Event Records");
                // FindForm gives the floating window, whose own Close is the second way of
                // closing.
                panel.FindForm().Close();
                Click(form, "View", "Event Records");
                // Same instance, not disposed, with its two records: closing hides the page rather
                // than rebuilding it.
                Assert.Same(panel, All<EventsPropertyGridPanel>(form).Single());
                Assert.False(panel.IsDisposed);
                Assert.Equal(2, records.Items.Count);
            }));
        }

        [Fact]
        public void TheLayout_AndThePointEditorsPoint_ComeBackOnTheNextStart()
        {
            UIThread.Run(() =>
            {
                // The first run selects Counter and opens two more pages, all of which the next
                // run expects back.
                Run(true, form =>
                {
                    TestAppMenu.SelectNode(All<PointEditorControl>(form).Single().Controls.OfType<PointBrowseControl>().Single(), KitServer, "Demo", "Counter");
                    Click(form, "View", "Event Records");
                    Click(form, "View", "Address Space Browser");
                });
                // The second run checks the restored layout, then switches to UA and selects a
                // node for the third run to find.
                Run(false, form =>
                {
                    Assert.Equal(DockStyle.Left, Ancestor<KryptonNavigator>(All<PointEditorControl>(form).Single()).Dock);
                    Assert.Equal("Demo.Counter", ((DAItemPoint)All<PointEditorControl>(form).Single().Point).ItemDescriptor.ItemId);
                    Assert.NotSame(form, All<EventsPropertyGridPanel>(form).Single().FindForm());
                    // After the restart the browser sits inside a dockable workspace.
                    Assert.IsType<KryptonDockableWorkspace>(Ancestor<KryptonDockableWorkspace>(All<BrowseAddressSpaceControl>(form).Single()));
                    Assert.Single(All<LivePointDataView>(form));
                    form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripComboBox>()).Single().SelectedIndex = 1;
                    TestAppMenu.SelectNode(All<PointEditorControl>(form).Single().Controls.OfType<PointBrowseControl>().Single(), UASimulation, "ns=4;s=Register");
                });
                Run(false, form =>
                {
                    Assert.IsType<UAConnectivity>(form.ActiveConnectivity);
                    var point = (UANodePoint)All<PointEditorControl>(form).Single().Point;
                    Assert.Equal((UASimulation, "ns=4;s=Register"), (point.EndpointDescriptor.UrlString, point.NodeDescriptor.NodeIdExpandedText));
                });
            });
        }

        [Fact]
        public void ThePointEditorsMenu_NavigatesToTheBrowser_AndARowsMenu_BackToThePointEditor()
        {
            UIThread.Run(() => Run(true, form =>
            {
                PointEditorControl editor = All<PointEditorControl>(form).Single();
                PointBrowseControl tree = editor.Controls.OfType<PointBrowseControl>().Single();
                TestAppMenu.SelectNode(tree, KitServer, "Demo", "Ramp");
                Click(form, "Points", "Add Row");
                // Invoked twice; the single BrowseAddressSpaceControl found afterwards shows that
                // the second call does not open another.
                for (int i = 0; i < 2; i++)
                {
                    tree.ContextMenuStrip.Show(tree, System.Drawing.Point.Empty);
                    tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == "To Address Space &Browser").PerformClick();
                    tree.ContextMenuStrip.Close();
                }
                Assert.Equal("Ramp", All<BrowseAddressSpaceControl>(form).Single().CurrentNode.DisplayName);

                // Moving the editor to Counter first makes the jump back to the row's Ramp point
                // observable.
                TestAppMenu.SelectNode(tree, KitServer, "Demo", "Counter");
                ListView rows = Rows(form);
                rows.Items[0].Selected = true;
                rows.ContextMenuStrip.Show(rows, System.Drawing.Point.Empty);
                rows.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == "To &Point Editor").PerformClick();
                rows.ContextMenuStrip.Close();
                Assert.Equal("Demo.Ramp", ((DAItemPoint)editor.Point).ItemDescriptor.ItemId);
            }));
        }

        [Fact]
        public void BulkAdd_AddsARowForEachCheckedPoint_AndClosingUnsavedRowsCanBeCancelled()
        {
            UIThread.Run(() => Run(true, form =>
            {
                // Bulk Add opens a modal box; three items are checked in its browse tree, then the
                // box is accepted.
                ModalBoxes.Run(() => Click(form, "Points", "Bulk Add"), box =>
                {
                    var tree = Descendants(box).OfType<PointBrowseControl>().Single();
                    foreach (string item in new[] { "Ramp", "Counter", "Register" })
                        TestAppMenu.SelectNode(tree, KitServer, "Demo", item).Checked = true;
                    ((Button)box.AcceptButton).PerformClick();
                });
                // One row for each checked point.
                Assert.Equal(3, Rows(form).Items.Count);

                // The view's page is two parents above it.
                var page = (KryptonPage)All<LivePointDataView>(form).Single().Parent.Parent;
                // Closing a page with unsaved rows asks first; Cancel, matched with its ampersand
                // removed, keeps the page and all three rows.
                ModalBoxes.Run(() => CloseButton(Ancestor<KryptonNavigator>(page)),
                    box => Descendants(box).OfType<Button>().Single(button => button.Text.Replace("&", "") == "Cancel").PerformClick());
                Assert.False(page.IsDisposed);
                Assert.Equal(3, Rows(form).Items.Count);
            }));
        }
    }
}
