using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Forms.Navigation;
using BriviNex.BaseLib.Navigation.Internal;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpc.UA.Connectivity;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The address space browser and graph over the stand-in servers, through a composite of a DA
    /// and a UA connectivity.
    /// </summary>
    public class AddressSpaceTests
    {
        /// <summary>
        /// Finds the one child with the given text; Single throws when there is none or more than
        /// one, so a missing or duplicated node fails the test at this call.
        /// </summary>
        private static TreeNode Child(TreeNodeCollection nodes, string text) => nodes.Cast<TreeNode>().Single(node => node.Text == text);

        // Runs a test on a shown browser and graph of the composite address space.
        private static void WithControls(Action<BrowseAddressSpaceControl, MaglAddressSpaceControl, TreeView> test)
        {
            // Everything from creating the form to the disposals runs in this one lambda, so the
            // controls are created, shown and disposed on the same thread.
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var daConnectivity = new DAConnectivity())
                using (var uaConnectivity = new UAConnectivity())
                using (var composite = new CompositeConnectivity())
                {
                    // Both connectivities are included before the service is asked for; the first
                    // test expects the DA server and a UA endpoint as top-level nodes of this one
                    // service.
                    composite.SetIsIncluded(daConnectivity, true);
                    composite.SetIsIncluded(uaConnectivity, true);
                    var service = (IAddressSpaceService)((IServiceProvider)composite).GetService(typeof(IAddressSpaceService));
                    var browser = new BrowseAddressSpaceControl { Dock = DockStyle.Left, AddressSpaceService = service };
                    var graph = new MaglAddressSpaceControl { Dock = DockStyle.Fill, AddressSpaceService = service };
                    // The graph, docked Fill, is added before the browser, docked Left; WinForms
                    // lays out docking from the last added control back, so this order keeps the
                    // Fill control from covering the browser.
                    form.Controls.Add(graph);
                    form.Controls.Add(browser);
                    form.Show();
                    // The browser's tree is taken as its only TreeView child; Single fails if the
                    // control holds none or several.
                    test(browser, graph, browser.Controls.OfType<TreeView>().Single());
                }
            });
        }

        [Fact]
        public void TheBrowser_ListsTheDAServerAndTheUAEndpoints_AndBrowsesEachWithItsOwnConnectivity()
        {
            WithControls((browser, graph, tree) =>
            {
                // Top-level nodes are the DA server, shown with an opcda: prefix, and the UA
                // endpoint URLs.
                TreeNode server = Child(tree.Nodes, "opcda:BriviNex.KitServer.2");
                TreeNode endpoint = Child(tree.Nodes, "opc.tcp://localhost:4841");
                // The server, its Demo folder and the endpoint are expanded before any child list
                // is read.
                server.Expand();
                Child(server.Nodes, "Demo").Expand();
                endpoint.Expand();

                Assert.Equal(new[] { "Ramp", "Counter", "Register" }, Child(server.Nodes, "Demo").Nodes.Cast<TreeNode>().Select(node => node.Text));
                // Ramp has no child nodes in the tree.
                Assert.Empty(Child(Child(server.Nodes, "Demo").Nodes, "Ramp").Nodes);
                // The endpoint's children are checked with Contains, so other nodes under the
                // endpoint don't affect the result.
                Assert.Contains(endpoint.Nodes.Cast<TreeNode>(), node => node.Text == "ns=4;s=GVL_dynamic.dyn_BOOL");
            });
        }

        [Fact]
        public void CurrentNode_MadeFromABrowsedPath_IsSelectedInBothViews_AndANodeThatIsGoneLeavesTheSelection()
        {
            WithControls((browser, graph, tree) =>
            {
                // The nodes are made anew from the point editor's browse path, as the navigation
                // converters make them from its last element, which knows its server and parent.
                using (var daConnectivity = new DAConnectivity())
                {
                    // A second DAConnectivity is browsed directly by path: the empty path gives
                    // the server, [server] gives Demo, and [server, demo] gives its items.
                    IBrowsePointService browse = daConnectivity;
                    var server = (ServerDescriptor)browse.BrowseNodes(new object[0]).First();
                    var demo = (DANodeElement)browse.BrowseNodes(new object[] { server }).Single();
                    var ramp = (DANodeElement)browse.BrowseNodes(new object[] { server, demo }).First(node => node.ToString() == "Ramp");
                    Assert.Same(demo, ramp.Parent);
                    Assert.Same(server, ramp.ServerDescriptor);
                    // The chain is rebuilt outermost first from ramp's ServerDescriptor and Parent
                    // alone, so it is made of new objects; the later Assert.Equal checks on
                    // CurrentNode therefore rest on equality, not identity.
                    var rampNode = new DAAddressSpaceNode(new DAAddressSpaceNode(new DAAddressSpaceNode(ramp.ServerDescriptor), ramp.Parent), ramp);
                    // goneNode shares rampNode's parent but names Demo.Gone, which is not among
                    // the items the server lists.
                    var goneNode = new DAAddressSpaceNode((DAAddressSpaceNode)rampNode.Parent, new DANodeElement("Gone", "Demo.Gone", false));

                    browser.CurrentNode = rampNode;
                    graph.CurrentNode = rampNode;
                    // Setting the gone node after Ramp checks that a node that can't be found
                    // leaves the earlier selection: both views still report rampNode afterwards.
                    browser.CurrentNode = goneNode;
                    graph.CurrentNode = goneNode;

                    Assert.Equal("Ramp", tree.SelectedNode.Text);
                    // Selecting Ramp also expanded its Demo parent.
                    Assert.True(tree.SelectedNode.Parent.IsExpanded);
                    Assert.Equal(rampNode, browser.CurrentNode);
                    Assert.Equal(rampNode, graph.CurrentNode);
                }

                // This node names the endpoint on port 4840, not the 4841 one of the first test;
                // the tree is expected to select it under a top-level node with that URL.
                var uaNode = new UAAddressSpaceNode(new UAAddressSpaceNode(new UAEndpointDescriptor("opc.tcp://localhost:4840")),
                    new UANodeDescriptor("ns=4;s=Application.DYNDATA.bBool"));
                browser.CurrentNode = uaNode;
                graph.CurrentNode = uaNode;

                Assert.Equal("opc.tcp://localhost:4840", tree.SelectedNode.Parent.Text);
                Assert.Equal(uaNode, graph.CurrentNode);
            });
        }

        [Fact]
        public void ABrowseError_ShowsAsANode_AndANodeBelowItIsNotFound()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var broken = new BrokenServer();
                    var browser = new BrowseAddressSpaceControl { Dock = DockStyle.Fill, AddressSpaceService = broken };
                    // The graph is never added to the form; only its CurrentNode is checked.
                    var graph = new MaglAddressSpaceControl { AddressSpaceService = broken };
                    form.Controls.Add(browser);
                    form.Show();
                    TreeView tree = browser.Controls.OfType<TreeView>().Single();

                    // The browse of broken's children throws, which gives the red error node
                    // asserted below; the nested BrokenServer set next can't be found beneath it,
                    // so each view keeps broken.
                    browser.CurrentNode = broken;
                    graph.CurrentNode = broken;
                    browser.CurrentNode = new BrokenServer { Parent = broken };
                    graph.CurrentNode = new BrokenServer { Parent = broken };

                    Assert.Same(broken, browser.CurrentNode);
                    Assert.Same(broken, graph.CurrentNode);
                    // The root's only child is the error node, carrying the exception's message in
                    // red.
                    TreeNode error = tree.Nodes[0].Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("The server went away.", error.Text);
                    Assert.Equal(Color.Red, error.ForeColor);
                }
            });
        }

        // An address space of one node, which can't be browsed.
        private sealed class BrokenServer : IAddressSpaceService, INavigableNode
        {
            public string DisplayName => "Broken";

            public INavigableNode Parent { get; set; }

            public bool IsLeaf => false;

            public IEnumerable<INavigableNode> BrowseChildren(INavigableNode parent)
            {
                // A null parent yields this node as the only root; browsing any node, this one
                // included, throws.
                return parent == null ? new[] { this } : throw new InvalidOperationException("The server went away.");
            }
        }
    }
}
