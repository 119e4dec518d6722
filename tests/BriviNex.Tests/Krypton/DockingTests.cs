using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriviNex.BaseLib.Forms.Krypton.Docking;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using BriviNex.BaseLib.Forms.Krypton.Workspace;
using Xunit;

namespace BriviNex.Tests.Krypton
{
    /// <summary>
    /// The docking stand-in's layout round trip and its close veto, in a shown form.
    /// </summary>
    public class DockingTests
    {
        private static KryptonPage Page(string uniqueName) => new KryptonPage { Text = uniqueName, UniqueName = uniqueName };

        private static void ClickClose(KryptonNavigator navigator) =>
            navigator.Controls.OfType<ToolStrip>().Single().Items["Close"].PerformClick();

        [Fact]
        public void ALoadedLayout_PutsRecreatedPagesBackInTheirPlaces_WithTheirData()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var manager = new KryptonDockingManager();
                    var workspace = new KryptonDockableWorkspace();
                    string control = manager.ManageControl("Control", form);
                    string workspacePath = manager.ManageWorkspace(control, "Workspace", workspace);
                    string floating = manager.ManageFloating("Floating", form);
                    form.Show();
                    KryptonPage a = Page("A"), b = Page("B"), c = Page("C");
                    manager.AddToWorkspace(workspacePath, new[] { a, b }).SelectedPage = b;
                    manager.AddDockspace(control, DockingEdge.Left, new[] { c }).Width = 260;
                    manager.AddFloatingWindow(floating, new[] { Page("D") }).FindForm().Bounds = new Rectangle(120, 130, 310, 220);
                    manager.PageSaving += (sender, e) =>
                    {
                        // A and B write nothing; D writes more than is read back.
                        if (e.Page.UniqueName == "C" || e.Page.UniqueName == "D")
                            e.XmlWriter.WriteElementString("Custom", "data of " + e.Page.UniqueName);
                        if (e.Page.UniqueName == "D")
                            e.XmlWriter.WriteElementString("Extra", "unread");
                    };
                    var text = new StringWriter();
                    using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
                        manager.SaveConfigToXml(writer);

                    var recreated = new List<string>();
                    var loaded = new Dictionary<string, string>();
                    manager.RecreateLoadingPage += (sender, e) =>
                    {
                        recreated.Add(e.UniqueName);
                        e.Page = e.UniqueName == "A" ? null : Page(e.UniqueName);
                    };
                    manager.PageLoading += (sender, e) =>
                    {
                        XmlReader reader = e.XmlReader;
                        if (reader.IsEmptyElement)
                            return;
                        reader.Read();
                        loaded.Add(e.Page.UniqueName, reader.ReadElementString("Custom"));
                    };
                    using (XmlReader reader = XmlReader.Create(new StringReader(text + "<!-- after -->")))
                    {
                        manager.LoadConfigFromXml(reader);
                        Assert.Equal(XmlNodeType.Comment, reader.NodeType);
                    }

                    Assert.Equal(new[] { "A", "B", "C", "D" }, recreated);
                    Assert.True(a.IsDisposed && b.IsDisposed && c.IsDisposed);
                    Assert.Null(manager.PageForUniqueName("A"));
                    KryptonPage newB = manager.PageForUniqueName("B");
                    Assert.Same(newB, workspace.CellForPage(newB).SelectedPage);
                    KryptonNavigator dockspace = form.Controls.OfType<KryptonNavigator>().Single();
                    Assert.Equal("C", dockspace.Pages.Single().UniqueName);
                    Assert.Equal(DockStyle.Left, dockspace.Dock);
                    Assert.Equal(260, dockspace.Width);
                    Form floatingWindow = manager.PageForUniqueName("D").FindForm();
                    Assert.Same(form, floatingWindow.Owner);
                    Assert.Equal(new Rectangle(120, 130, 310, 220), floatingWindow.Bounds);
                    Assert.Equal(new Dictionary<string, string> { ["C"] = "data of C", ["D"] = "data of D" }, loaded);
                }
            });
        }

        [Fact]
        public void ClosingAWorkspacePage_KeepsItOnActionNone_AndOtherwiseDisposesIt()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var manager = new KryptonDockingManager();
                    var workspace = new KryptonDockableWorkspace();
                    string workspacePath = manager.ManageWorkspace(manager.ManageControl("Control", form), "Workspace", workspace);
                    var events = new List<string>();
                    bool veto = true;
                    manager.DockableWorkspaceCellAdding += (sender, e) => e.CellControl.CloseAction += (o, args) =>
                    {
                        events.Add("close " + args.Item.UniqueName);
                        if (veto)
                            args.Action = CloseButtonAction.None;
                    };
                    manager.DockableWorkspaceCellRemoved += (sender, e) => events.Add("cell removed");
                    form.Show();
                    KryptonPage keep = Page("Keep"), drop = Page("Drop");
                    KryptonNavigator cell = manager.AddToWorkspace(workspacePath, new[] { keep, drop });

                    ClickClose(cell);
                    Assert.Same(keep, cell.SelectedPage);
                    Assert.False(keep.IsDisposed);

                    veto = false;
                    drop.Show();
                    ClickClose(cell);
                    Assert.True(drop.IsDisposed);
                    Assert.Equal(new[] { keep }, cell.Pages);
                    Assert.Same(keep, cell.SelectedPage);

                    ClickClose(cell);
                    Assert.True(keep.IsDisposed);
                    Assert.Null(workspace.CellForPage(keep));
                    Assert.Equal(new[] { "close Keep", "close Drop", "close Keep", "cell removed" }, events);
                }
            });
        }
    }
}
