/*
 * Builds one project page of a docking layout whose tool pages (address space browser, address
 * space graph, event records, live point data, parameters editor and point editor) are created on
 * demand by command handlers, or recreated by the docking manager when a saved layout is loaded.
 * Each page creator stores its control in a property and clears it when the page is disposed, so
 * the rest of the class tests those properties for null before wiring one control to another. The
 * owning form's active connectivity is pushed into the editor and live data controls whenever it
 * changes, and point type changes flow from the point editor into the parameters editor.
 * Navigation between pages goes through the command router: a select command is tried first, and
 * the matching show command runs only when the select is not reported handled. Per-page settings
 * for the event records and point editor pages are written and read as XML while the layout is
 * saved and loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.AddressSpace;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Data;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.Forms.CommandRouting.Extensions;
using BriviNex.BaseLib.Forms.CommandRouting.Runtime;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Forms.Connectivity;
using BriviNex.BaseLib.Forms.Connectivity.Data;
using BriviNex.BaseLib.Forms.Design;
using BriviNex.BaseLib.Forms.Design.Utilities;
using BriviNex.BaseLib.Forms.Drawing.BackColorManagement;
using BriviNex.BaseLib.Forms.Drawing.ForeColorManagement;
using BriviNex.BaseLib.Forms.Extensions;
using BriviNex.BaseLib.Forms.Krypton.Docking;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using BriviNex.BaseLib.Forms.Krypton.Toolkit;
using BriviNex.BaseLib.Forms.Krypton.Workspace;
using BriviNex.BaseLib.Forms.Navigation;
using BriviNex.BaseLib.Instrumentation;
using BriviNex.BaseLib.Internal;
using BriviNex.BaseLib.Navigation.Internal;
using BriviNex.BaseLib.ObjectModel;
using BriviNex.BaseLib.Reflection.Extensions;
using BriviNex.BaseLib.Xml.Extensions;
using BriviNex.Telemetry;
using ConnectivityExplorer.Navigation;
using ConnectivityExplorer.Properties;
using TypeNameFormat = BriviNex.BaseLib.Reflection.Extensions.TypeNameFormat;
using BriviNex.BaseLib.Drawing.Extensions;

namespace ConnectivityExplorer
{
    /// <summary>
    /// Each tool page is identified by a fixed UniqueName string. The same strings key the close
    /// handler, the page load and save switches, the recreate switch and the command names, so
    /// renaming one page means changing every place that uses its string.
    /// </summary>
    internal class ConnectivityExplorerProjectPage : DockingProjectPage
    {
        /// <summary>
        /// Backing fields for the page controls. Each is null while its page does not exist, is set
        /// by the matching Create method, and is cleared by that page's Disposed handler.
        /// </summary>
        private BrowseAddressSpaceControl _browseAddressSpaceControl;
        /// <summary>
        /// Unlike the other fields, this panel is built once in the constructor and outlives any
        /// Event Records page that hosts it.
        /// </summary>
        private EventsPropertyGridPanel _eventsPropertyGridPanel;
        private LivePointDataPageControl _livePointDataPageControl;
        private MaglAddressSpaceControl _maglAddressSpaceControl;
        private ParametersEditorPageControl _parametersEditorPageControl;
        private PointEditorControl _pointEditorControl;

        /// <summary>
        /// Subscribes to the form's connectivity change and to the docking manager events before
        /// any page exists, so cells added and layouts loaded later are all handled.
        /// </summary>
        public ConnectivityExplorerProjectPage(string text, ConnectivityExplorerForm connectivityExplorerForm)
            : base(text, connectivityExplorerForm)
        {
            // Must be assigned before the next line and before InitializeEventRecords, which reads
            // EventObject through this property.
            this.ConnectivityExplorerForm = connectivityExplorerForm;
            ConnectivityExplorerForm.ActiveConnectivityChanged += ConnectivityExplorerFormOnActiveConnectivityChanged;

            // Every workspace cell gets the close handler when it is added and loses it when it is
            // removed, so the Live Point Data close check applies in whichever cell holds that
            // page.
            _kryptonDockingManager.DockableWorkspaceCellAdding += kryptonDockingManager_DockableWorkspaceCellAdding;
            _kryptonDockingManager.DockableWorkspaceCellRemoved += kryptonDockingManager_DockableWorkspaceCellRemoved;
            // PageLoading and PageSaving carry per-page settings inside the saved layout;
            // RecreateLoadingPage rebuilds a page that the layout names but that does not exist
            // yet.
            _kryptonDockingManager.PageLoading += kryptonDockingManager_PageLoading;
            _kryptonDockingManager.PageSaving += kryptonDockingManager_PageSaving;
            _kryptonDockingManager.RecreateLoadingPage += kryptonDockingManager_RecreateLoadingPage;

            InitializeEventRecords();
        }

        public ConnectivityExplorerForm ConnectivityExplorerForm { get; }

        /// <summary>
        /// The setter ignores assignment of the current value, so the change hook runs only on a
        /// real change, including the change to null when the page is disposed.
        /// </summary>
        private BrowseAddressSpaceControl BrowseAddressSpaceControl
        {
            get => _browseAddressSpaceControl;
            set
            {
                if (value == _browseAddressSpaceControl)
                    return;
                _browseAddressSpaceControl = value;

                OnBrowseAddressSpaceControlChanged();
            }
        }

        private UserControl EventRecordsPageControl { get; set; }

        /// <summary>
        /// Unlike the other control properties, this one has no change hook. The live data
        /// control's links to the editors are set when it is created and kept current by the
        /// editors' own change hooks.
        /// </summary>
        private LivePointDataPageControl LivePointDataPageControl
        {
            get => _livePointDataPageControl;
            set
            {
                if (value == _livePointDataPageControl)
                    return;
                _livePointDataPageControl = value;
            }
        }

        private MaglAddressSpaceControl MaglAddressSpaceControl
        {
            get => _maglAddressSpaceControl;
            set
            {
                if (value == _maglAddressSpaceControl)
                    return;
                _maglAddressSpaceControl = value;

                OnMaglAddressSpaceControlChanged();
            }
        }

        /// <summary>
        /// A real change hands the new control, or null, to the live data control if one exists.
        /// </summary>
        private ParametersEditorPageControl ParametersEditorPageControl
        {
            get => _parametersEditorPageControl;
            set
            {
                if (value == _parametersEditorPageControl)
                    return;
                _parametersEditorPageControl = value;

                OnParametersEditorPageControlChanged();
            }
        }

        /// <summary>
        /// A real change pushes the editor's point type to the parameters editor and hands the new
        /// editor, or null, to the live data control.
        /// </summary>
        private PointEditorControl PointEditorControl
        {
            get => _pointEditorControl;
            set
            {
                if (value == _pointEditorControl)
                    return;
                _pointEditorControl = value;

                OnPointEditorControlChanged();
            }
        }

        /// <summary>
        /// Only the Live Point Data page can veto a close. Its control's QueryClose chooses between
        /// removing and disposing the page, which fires the page's Disposed handler and clears
        /// LivePointDataPageControl, and taking no action. For every other page the action already
        /// in the event args is kept.
        /// </summary>
        private void CellControlOnCloseAction(object o, CloseActionEventArgs closeActionEventArgs)
        {
            var page = closeActionEventArgs.Item;
            if (page.UniqueName == "LivePointData")
            {
                closeActionEventArgs.Action = LivePointDataPageControl.QueryClose()
                                                  ? CloseButtonAction.RemovePageAndDispose
                                                  : CloseButtonAction.None;
            }
        }

        /// <summary>
        /// Only a non-null connectivity is passed on, so when the form clears its active
        /// connectivity the open controls keep the previous one. Each control that exists now
        /// receives the new value; pages created later read ActiveConnectivity themselves.
        /// </summary>
        private void ConnectivityExplorerFormOnActiveConnectivityChanged(object sender, EventArgs e)
        {
            var activeConnectivity = ConnectivityExplorerForm.ActiveConnectivity;
            if (activeConnectivity == null)
                return;

            if (PointEditorControl != null)
            {
                PointEditorControl.Connectivity = activeConnectivity;
            }

            if (ParametersEditorPageControl != null)
            {
                ParametersEditorPageControl.Connectivity = activeConnectivity;
            }

            if (LivePointDataPageControl != null)
            {
                LivePointDataPageControl.Connectivity = activeConnectivity;
            }
        }

        /// <summary>
        /// Builds the browser page and registers its control. The address space service is taken
        /// from the form's Connectivity rather than ActiveConnectivity, and it is assigned only
        /// when that connectivity offers one.
        /// </summary>
        private KryptonPage CreateAddressSpaceBrowserKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Address Space Browser",
                ImageSmall = Resources.blue_folder_tree
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "AddressSpaceBrowser";

            var addressSpaceService = ConnectivityExplorerForm.Connectivity.GetService<IAddressSpaceService>();

            var browseAddressSpaceControl = new BrowseAddressSpaceControl
            {
                Dock = DockStyle.Fill
            };
            if (addressSpaceService != null)
            {
                browseAddressSpaceControl.AddressSpaceService = addressSpaceService;
            }
            kryptonPage.Controls.Add(browseAddressSpaceControl);

            // Clearing the property on disposal keeps ExecuteNavigateAddressSpace from setting a
            // node on a disposed control.
            kryptonPage.Disposed += (sender, args) => { BrowseAddressSpaceControl = null; };

            BrowseAddressSpaceControl = browseAddressSpaceControl;
            return kryptonPage;
        }

        /// <summary>
        /// Same pattern as the browser page, for the graph control and the MaglAddressSpaceControl
        /// property.
        /// </summary>
        private KryptonPage CreateAddressSpaceGraphKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Address Space Graph",
                ImageSmall = Resources.VSObject_Module___2.AsTransparent()
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "AddressSpaceGraph";

            var addressSpaceService = ConnectivityExplorerForm.Connectivity.GetService<IAddressSpaceService>();

            var maglAddressSpaceControl = new MaglAddressSpaceControl
            {
                Dock = DockStyle.Fill
            };
            if (addressSpaceService != null)
            {
                maglAddressSpaceControl.AddressSpaceService = addressSpaceService;
            }
            kryptonPage.Controls.Add(maglAddressSpaceControl);

            kryptonPage.Disposed += (sender, args) => { MaglAddressSpaceControl = null; };

            MaglAddressSpaceControl = maglAddressSpaceControl;
            return kryptonPage;
        }

        private KryptonPage CreateEventRecordsKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Event Records",
                ImageSmall = new Bitmap(Resources.flash, new Size(16, 16))
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "EventRecords";

            // The panel is created once in InitializeEventRecords and reused. Reopening the page
            // therefore shows the records gathered so far, rather than a fresh list. A closed page
            // is disposed with its controls after its window is gone, so the panel leaves it then.
            var eventsPropertyGridPanel = _eventsPropertyGridPanel;
            kryptonPage.Controls.Add(eventsPropertyGridPanel);
            // RecreatingHandle separates a temporary handle rebuild from the final teardown.
            // Without the check, the panel would be removed from a page that stays open.
            kryptonPage.HandleDestroyed += (sender, args) =>
            {
                if (!kryptonPage.RecreatingHandle)
                    kryptonPage.Controls.Remove(eventsPropertyGridPanel);
            };
            kryptonPage.Disposed += (sender, args) => { EventRecordsPageControl = null; };

            EventRecordsPageControl = eventsPropertyGridPanel;

            return kryptonPage;
        }

        /// <summary>
        /// Builds the live data page and links it to whichever point editor and parameters editor
        /// exist at this moment, either of which may be null. Later changes reach it through
        /// OnPointEditorControlChanged and OnParametersEditorPageControlChanged.
        /// </summary>
        private KryptonPage CreateLivePointDataKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Live Point Data"
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "LivePointData";

            var livePointDataPageControl = new LivePointDataPageControl
            {
                Dock = DockStyle.Fill,
                Connectivity = ConnectivityExplorerForm.ActiveConnectivity,
                PointEditorControl = PointEditorControl,
                ParametersEditorPageControl = ParametersEditorPageControl
            };
            // Adds context menu items for a row: a separator and a To Point Editor item. The item
            // is bound to the row's source descriptor, which is captured when the menu is built.
            livePointDataPageControl.CreateRowContextMenuItems += (sender, args) =>
            {
                var pointDataRow = args.Argument1;
                var toolStripItems = new List<ToolStripItem>();
                toolStripItems.AddSeparator();

                var toPointEditorMenuItem = new ToolStripMenuItem("To &Point Editor");
                toPointEditorMenuItem.Click += (o, eventArgs) =>
                {
                    ToPointEditor(pointDataRow.SourceDescriptor);
                };
                toolStripItems.Add(toPointEditorMenuItem);

                args.Result = toolStripItems;
            };
            kryptonPage.Controls.Add(livePointDataPageControl);

            kryptonPage.Disposed += (sender, args) => { LivePointDataPageControl = null; };

            LivePointDataPageControl = livePointDataPageControl;
            return kryptonPage;
        }

        /// <summary>
        /// Builds the parameters editor page and registers its control.
        /// </summary>
        private KryptonPage CreateParametersEditorKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Parameters Editor"
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "ParametersEditor";

            var parametersEditorPageControl = new ParametersEditorPageControl
            {
                Dock = DockStyle.Fill,
                Connectivity = ConnectivityExplorerForm.ActiveConnectivity
            };
            kryptonPage.Controls.Add(parametersEditorPageControl);

            kryptonPage.Disposed += (sender, args) => { ParametersEditorPageControl = null; };

            // Setting the property also hands the control to an existing live data control.
            ParametersEditorPageControl = parametersEditorPageControl;
            // Runs after the property is set, so an existing point editor passes its point type to
            // the new control at once.
            UpdateParametersEditor();
            return kryptonPage;
        }

        /// <summary>
        /// Builds the point editor page and wires its menu hooks, its point type changes and its
        /// accept action.
        /// </summary>
        private KryptonPage CreatePointEditorKryptonPage()
        {
            var kryptonPage = new KryptonPage
            {
                Text = "Point Editor"
            };
            kryptonPage.TextTitle = kryptonPage.Text;
            kryptonPage.UniqueName = "PointEditor";

            var pointEditorControl = new PointEditorControl
            {
                Dock = DockStyle.Fill,
                Connectivity = ConnectivityExplorerForm.ActiveConnectivity
            };
            // The accept item's enabled state follows the "AddRow" command. A new UpdateUI handler
            // is added each time the point editor asks for this item, and removed with the editor.
            pointEditorControl.CreateAcceptMenuItem += (sender, args) =>
            {
                var menuItem = new ToolStripMenuItem("&Add Live Data Row");
                menuItem.BackColor = Color.DarkSeaGreen;
                menuItem.Click += pointEditorControl_PressAccept;
                args.Result = menuItem;

                EventHandler updateUI = (o, eventArgs) => _uiCommandTarget.Router.UpdateToolStripItem(menuItem, "AddRow");
                _uiCommandTarget.UpdateUI += updateUI;
                pointEditorControl.Disposed += (o, eventArgs) => _uiCommandTarget.UpdateUI -= updateUI;
            };
            // Builds a Navigate section only when the node path's last element converts to an
            // INavigableNode. Otherwise the result is an empty list and no navigation items
            // appear.
            pointEditorControl.CreateBrowseCommandMenuItems += (sender, args) =>
            {
                List<ToolStripItem> toolStripItems = new List<ToolStripItem>();
                INavigableNode navigableNode = GetNavigableNode(args.Argument1);
                if (navigableNode != null)
                {
                    toolStripItems.AddSeparator();

                    ToolStripLabel header = new ToolStripLabel("Navigate:");
                    header.Font = new Font(header.Font, FontStyle.Bold);
                    toolStripItems.Add(header);

                    var toolStripMenuItemToAddressSpaceBrowser = new ToolStripMenuItem("To Address Space &Browser");
                    toolStripMenuItemToAddressSpaceBrowser.Image = Resources.blue_folder_tree_10;
                    // The node is captured when the menu is built, so both items navigate to the
                    // node the menu was built for.
                    toolStripMenuItemToAddressSpaceBrowser.Click += (o, eventArgs) => ToAddressSpaceBrowser(navigableNode);
                    toolStripItems.Add(toolStripMenuItemToAddressSpaceBrowser);

                    var toolStripMenuItemToAddressSpaceGraph = new ToolStripMenuItem("To Address Space &Graph");
                    toolStripMenuItemToAddressSpaceGraph.Image = Resources.VSObject_Module___2_010;
                    toolStripMenuItemToAddressSpaceGraph.Click += (o, eventArgs) => ToAddressSpaceGraph(navigableNode);
                    toolStripItems.Add(toolStripMenuItemToAddressSpaceGraph);

                    toolStripItems.AddSeparator();
                }

                args.Result = toolStripItems;
            };
            // A point type change updates the parameters editor and invalidates UI state, so
            // command-bound items such as the accept item refresh.
            pointEditorControl.PointTypeChanged += pointEditorControl_PointTypeChanged;
            // The PressAccept event and the accept menu item's Click share one handler, so both
            // paths run the AddRow command.
            pointEditorControl.PressAccept += pointEditorControl_PressAccept;
            kryptonPage.Controls.Add(pointEditorControl);

            kryptonPage.Disposed += (sender, args) => { PointEditorControl = null; };

            // Setting the property last triggers OnPointEditorControlChanged, which sends the new
            // editor's point type to the parameters editor and hands the editor to the live data
            // control.
            PointEditorControl = pointEditorControl;
            return kryptonPage;
        }

        /// <summary>
        /// These checks report each listed command as enabled whether or not its page exists. The
        /// Select commands instead report a missing page through their bool result.
        /// </summary>
        [UICheckCommandEnabled("AddressSpaceBrowser")]
        private bool EnableAddressSpaceBrowser()
        {
            return true;
        }

        [UICheckCommandEnabled("AddressSpaceGraph")]
        private bool EnableAddressSpaceGraph()
        {
            return true;
        }

        [UICheckCommandEnabled("LivePointData")]
        private bool EnableLivePointData()
        {
            return true;
        }

        [UICheckCommandEnabled("NavigateAddressSpace")]
        private bool EnableNavigateAddressSpace()
        {
            return true;
        }

        [UICheckCommandEnabled("NavigatePoint")]
        private bool EnableNavigatePoint()
        {
            return true;
        }

        [UICheckCommandEnabled("ParametersEditor")]
        private bool EnableParametersEditor()
        {
            return true;
        }

        [UICheckCommandEnabled("PointEditor")]
        private bool EnablePointEditor()
        {
            return true;
        }

        [UICheckCommandEnabled("SelectAddressSpaceBrowser")]
        private bool EnableSelectAddressSpaceBrowser()
        {
            return true;
        }

        [UICheckCommandEnabled("SelectAddressSpaceGraph")]
        private bool EnableSelectAddressSpaceGraph()
        {
            return true;
        }

        [UICheckCommandEnabled("SelectPointEditor")]
        private bool EnableSelectPointEditor()
        {
            return true;
        }

        /// <summary>
        /// Produces the text for an event entry from its second argument, flattened to one line. It
        /// returns null when there are fewer than two arguments or when that argument is null; with
        /// arguments (sender, args), the text is args.ToString() on a single line.
        /// </summary>
        private string EventArgumentsToStringConverter(EventWithArguments eventWithArguments)
        {
            var arguments = eventWithArguments.Arguments;
            if (arguments.Length < 2)
                return null;

            var argument = arguments[1];
            if (argument == null)
                return null;

            return argument.ToString().MakeSingleLine();
        }

        /// <summary>
        /// Chooses an icon only when an event has exactly two arguments and the second is a
        /// LogEntryEventArgs, mapping each entry type to a resource image. Because the text
        /// converter accepts two or more arguments, a three-argument event gets text but no icon.
        /// An unlisted entry type also gets no image.
        /// </summary>
        private Image EventValueImageProvider(EventWithArguments eventWithArguments)
        {
            var arguments = eventWithArguments.Arguments;
            if (arguments.Length != 2)
                return null;

            // ReSharper disable once UseMethodIsInstanceOfType
            var argument = arguments[1] as LogEntryEventArgs;
            if (argument == null)
                return null;

            switch (argument.EntryType)
            {
                case LogEntryType.Error:
                    return Resources.Error;
                case LogEntryType.Warning:
                    return Resources.Warning;
                case LogEntryType.Information:
                    return Resources.information_white;
                case LogEntryType.SuccessAudit:
                    return Resources.Key;
                case LogEntryType.FailureAudit:
                    return Resources.Lock;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The show commands share one pattern: look up the page by unique name, create and place
        /// it only when it is absent, then show it and select it in its workspace cell. When
        /// CellForPage finds no cell, the selection step is skipped.
        /// </summary>
        [UIExecuteCommand("AddressSpaceBrowser")]
        private void ExecuteAddressSpaceBrowser()
        {
            var page = _kryptonDockingManager.PageForUniqueName("AddressSpaceBrowser");
            if (page == null)
            {
                page = CreateAddressSpaceBrowserKryptonPage();
                // New browser, graph and live data pages go into the central workspace.
                _kryptonDockingManager.AddToWorkspace(WorkspaceName, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        [UIExecuteCommand("AddressSpaceGraph")]
        private void ExecuteAddressSpaceGraph()
        {
            var page = _kryptonDockingManager.PageForUniqueName("AddressSpaceGraph");
            if (page == null)
            {
                page = CreateAddressSpaceGraphKryptonPage();
                _kryptonDockingManager.AddToWorkspace(WorkspaceName, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        [UIExecuteCommand("EventRecords")]
        private void ExecuteEventRecords()
        {
            var page = _kryptonDockingManager.PageForUniqueName("EventRecords");
            if (page == null)
            {
                page = CreateEventRecordsKryptonPage();
                // A new Event Records page opens in a floating window rather than in the
                // workspace.
                _kryptonDockingManager.AddFloatingWindow(FloatingName, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        [UIExecuteCommand("LivePointData")]
        private void ExecuteLivePointData()
        {
            var page = _kryptonDockingManager.PageForUniqueName("LivePointData");
            if (page == null)
            {
                page = CreateLivePointDataKryptonPage();
                _kryptonDockingManager.AddToWorkspace(WorkspaceName, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        /// <summary>
        /// Sets the current node on whichever address space controls exist. With neither page open,
        /// the command does nothing.
        /// </summary>
        [UIExecuteCommand("NavigateAddressSpace")]
        private void ExecuteNavigateAddressSpace(INavigableNode navigableNode)
        {
            if (BrowseAddressSpaceControl != null)
            {
                BrowseAddressSpaceControl.CurrentNode = navigableNode;
            }

            if (MaglAddressSpaceControl != null)
            {
                MaglAddressSpaceControl.CurrentNode = navigableNode;
            }
        }

        /// <summary>
        /// Takes the point as object and passes it to the editor unchanged. With no point editor
        /// open, the point is dropped.
        /// </summary>
        [UIExecuteCommand("NavigatePoint")]
        private void ExecuteNavigatePoint(object point)
        {
            if (PointEditorControl != null)
            {
                PointEditorControl.Point = point;
            }
        }

        [UIExecuteCommand("ParametersEditor")]
        private void ExecuteParametersEditor()
        {
            var page = _kryptonDockingManager.PageForUniqueName("ParametersEditor");
            if (page == null)
            {
                page = CreateParametersEditorKryptonPage();
                // New editor pages dock on the left edge.
                _kryptonDockingManager.AddDockspace(ControlName, DockingEdge.Left, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        [UIExecuteCommand("PointEditor")]
        private void ExecutePointEditor()
        {
            var page = _kryptonDockingManager.PageForUniqueName("PointEditor");
            if (page == null)
            {
                page = CreatePointEditorKryptonPage();
                _kryptonDockingManager.AddDockspace(ControlName, DockingEdge.Left, new[] { page });
            }
            page.Show();
            var workspaceCell = _kryptonDockableWorkspace.CellForPage(page);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = page;
            }
        }

        /// <summary>
        /// Select commands only bring an existing page forward and never create one. They return
        /// false when no page exists, and true after showing the page and selecting this project
        /// page in the form.
        /// </summary>
        [UIExecuteCommand("SelectAddressSpaceBrowser")]
        private bool ExecuteSelectAddressSpaceBrowser()
        {
            var kryptonPage = _kryptonDockingManager.PageForUniqueName("AddressSpaceBrowser");
            if (kryptonPage == null)
                return false;

            kryptonPage.Show();

            var workspaceCell = _kryptonDockableWorkspace.CellForPage(kryptonPage);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = kryptonPage;
            }

            // Selecting the owning project page makes the tool page visible even when another
            // project page is in front.
            ConnectivityExplorerForm.SelectProjectPage(UniqueName);
            return true;
        }

        [UIExecuteCommand("SelectAddressSpaceGraph")]
        private bool ExecuteSelectAddressSpaceGraph()
        {
            var kryptonPage = _kryptonDockingManager.PageForUniqueName("AddressSpaceGraph");
            if (kryptonPage == null)
                return false;

            kryptonPage.Show();

            var workspaceCell = _kryptonDockableWorkspace.CellForPage(kryptonPage);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = kryptonPage;
            }

            ConnectivityExplorerForm.SelectProjectPage(UniqueName);
            return true;
        }

        [UIExecuteCommand("SelectPointEditor")]
        private bool ExecuteSelectPointEditor()
        {
            var kryptonPage = _kryptonDockingManager.PageForUniqueName("PointEditor");
            if (kryptonPage == null)
                return false;

            kryptonPage.Show();

            var workspaceCell = _kryptonDockableWorkspace.CellForPage(kryptonPage);
            if (workspaceCell != null)
            {
                workspaceCell.SelectedPage = kryptonPage;
            }

            ConnectivityExplorerForm.SelectProjectPage(UniqueName);
            return true;
        }

        /// <summary>
        /// The delegates decide each event's text, its icon, and whether it opens a viewer.
        /// ThisInstance comes from the form, so the form's EventObject must be available when the
        /// constructor runs.
        /// </summary>
        private void InitializeEventRecords()
        {
            _eventsPropertyGridPanel = new EventsPropertyGridPanel
            {
                DisplayNameFormat = "#{0} {1}{2}",
                Dock = DockStyle.Fill,
                EventInformationFormat = "{0}",
                EventArgumentsToStringConverter = EventArgumentsToStringConverter,
                EventValueImageProvider = EventValueImageProvider,
                GrayDisabledItems = false,
                ShowEventViewer = ShowEventViewer,
                ThisInstance = ConnectivityExplorerForm.EventObject,
                TypeNameFormatInfo = { TypeNameFormat = TypeNameFormat.NamespaceAndClassName }
            };
        }

        private void kryptonDockingManager_DockableWorkspaceCellAdding(
            object sender, DockableWorkspaceCellEventArgs e)
        {
            e.CellControl.CloseAction += CellControlOnCloseAction;
        }

        /// <summary>
        /// Unsubscribing on removal means a removed cell no longer holds this page through its
        /// event.
        /// </summary>
        private void kryptonDockingManager_DockableWorkspaceCellRemoved(
            object sender, DockableWorkspaceCellEventArgs e)
        {
            e.CellControl.CloseAction -= CellControlOnCloseAction;
        }

        /// <summary>
        /// Reads the custom data written by kryptonDockingManager_PageSaving. An empty element
        /// means nothing was saved, so the reader is left untouched; otherwise Read steps into the
        /// element's content before the switch reads it. First, rather than FirstOrDefault, is used
        /// here, so a page without its control raises an exception.
        /// </summary>
        private void kryptonDockingManager_PageLoading(object sender, DockPageLoadingEventArgs e)
        {
            var xmlReader = e.XmlReader;
            if (xmlReader.IsEmptyElement)
                return;
            xmlReader.Read();

            var kryptonPage = e.Page;
            switch (kryptonPage.UniqueName)
            {
                case "EventRecords":
                    {
                        var eventsPropertyGridPanel = (EventsPropertyGridPanel)
                            kryptonPage.Controls.Cast<Control>().First(
                                control => control is EventsPropertyGridPanel);

                        // The element name must match the one written on save.
                        eventsPropertyGridPanel.UserSettingsPersistence =
                            xmlReader.ReadElementStringNonNull("CustomPageData.UserSettingsPersistence");
                    }
                    break;
                case "PointEditor":
                    {
                        var pointEditorControl = (PointEditorControl)
                            kryptonPage.Controls.Cast<Control>().First(
                                control => control is PointEditorControl);

                        // The point editor reads its own settings from the reader at its current
                        // position.
                        pointEditorControl.LoadUserSettings(xmlReader);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes one element for the Event Records page or lets the point editor write its own
        /// settings. Other pages write no custom data.
        /// </summary>
        private void kryptonDockingManager_PageSaving(object sender, DockPageSavingEventArgs e)
        {
            var kryptonPage = e.Page;
            var xmlWriter = e.XmlWriter;
            switch (kryptonPage.UniqueName)
            {
                case "EventRecords":
                    {
                        var eventsPropertyGridPanel = (EventsPropertyGridPanel)
                            kryptonPage.Controls.Cast<Control>().FirstOrDefault(
                                control => control is EventsPropertyGridPanel);

                        // A page that no longer contains the panel writes nothing.
                        if (eventsPropertyGridPanel != null)
                        {
                            xmlWriter.WriteElementString("CustomPageData.UserSettingsPersistence",
                                                         eventsPropertyGridPanel.UserSettingsPersistence);
                        }
                    }
                    break;
                case "PointEditor":
                    {
                        var pointEditorControl = (PointEditorControl)
                            kryptonPage.Controls.Cast<Control>().FirstOrDefault(
                                control => control is PointEditorControl);

                        // The return leaves the whole handler, which has the same effect as break
                        // here because nothing follows the switch.
                        if (pointEditorControl == null)
                            return;

                        pointEditorControl.SaveUserSettings(xmlWriter);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps each saved unique name back to its Create method, so the control is registered
        /// through the same property as when a command opens the page. An unknown name leaves
        /// e.Page unset.
        /// </summary>
        private void kryptonDockingManager_RecreateLoadingPage(object sender, RecreateLoadingPageEventArgs e)
        {
            switch (e.UniqueName)
            {
                case "AddressSpaceBrowser":
                    e.Page = CreateAddressSpaceBrowserKryptonPage();
                    break;
                case "AddressSpaceGraph":
                    e.Page = CreateAddressSpaceGraphKryptonPage();
                    break;
                case "EventRecords":
                    e.Page = CreateEventRecordsKryptonPage();
                    break;
                case "LivePointData":
                    e.Page = CreateLivePointDataKryptonPage();
                    break;
                case "ParametersEditor":
                    e.Page = CreateParametersEditorKryptonPage();
                    break;
                case "PointEditor":
                    e.Page = CreatePointEditorKryptonPage();
                    break;
            }
        }

        private void OnMaglAddressSpaceControlChanged()
        {
        }

        /// <summary>
        /// Keeps the live data control's reference in step, including passing null after the
        /// parameters editor page is disposed.
        /// </summary>
        private void OnParametersEditorPageControlChanged()
        {
            if (LivePointDataPageControl != null)
            {
                LivePointDataPageControl.ParametersEditorPageControl = ParametersEditorPageControl;
            }
        }

        private void OnBrowseAddressSpaceControlChanged()
        {
        }

        /// <summary>
        /// Runs on every change of the point editor, including the change to null;
        /// UpdateParametersEditor then does nothing because there is no point type.
        /// </summary>
        private void OnPointEditorControlChanged()
        {
            UpdateParametersEditor();
            if (LivePointDataPageControl != null)
            {
                LivePointDataPageControl.PointEditorControl = PointEditorControl;
            }
        }

        private void pointEditorControl_PointTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateParametersEditor();
            _uiCommandTarget.InvalidateUI();
        }

        /// <summary>
        /// The null-conditional operator skips the command when no router is attached.
        /// </summary>
        private void pointEditorControl_PressAccept(object sender, EventArgs e)
        {
            _uiCommandTarget.Router?.ExecuteCommand("AddRow");
        }

        /// <summary>
        /// Opens a viewer only for two-argument events whose second argument is a
        /// LogEntryEventArgs, which matches the icon rule in EventValueImageProvider. Its return
        /// value tells the panel whether a viewer was shown.
        /// </summary>
        private bool ShowEventViewer(EventWithArguments eventWithArguments)
        {
            var arguments = eventWithArguments.Arguments;
            if (arguments.Length != 2)
                return false;

            // ReSharper disable once UseMethodIsInstanceOfType
            var argument1 = arguments[1] as LogEntryEventArgs;
            if (argument1 == null)
                return false;

            // Prepare a chain of services
            var assembledServiceProvider = new CollectionServiceProvider();
            // Services come from the panel and from the runtime provider found for this page.
            // NullServiceProvider.Instance is added instead when none is found, so no null enters
            // the collection.
            assembledServiceProvider.Add(new RuntimeServiceProvider(_eventsPropertyGridPanel));
            assembledServiceProvider.Add(
                this.FindRuntimeServiceProvider() ?? NullServiceProvider.Instance);

            // View the value
            UITypeEditorUtilities.ViewValue(assembledServiceProvider, argument1);

            return true;
        }

        /// <summary>
        /// Tries to select an existing browser page through the router and creates the page only
        /// when that command is not reported handled. It then routes NavigateAddressSpace, which
        /// moves every open address space control to the node, not just the browser.
        /// </summary>
        private void ToAddressSpaceBrowser(INavigableNode navigableNode)
        {
            if (_uiCommandTarget.Router.ExecuteCommand("SelectAddressSpaceBrowser") != UICommandResult.Handled)
            {
                ExecuteAddressSpaceBrowser();
            }
            _uiCommandTarget.Router.ExecuteCommand("NavigateAddressSpace", new UICommandEventArgs(navigableNode));
        }

        /// <summary>
        /// Same sequence for the graph page; the navigate command also moves an open browser.
        /// </summary>
        private void ToAddressSpaceGraph(INavigableNode navigableNode)
        {
            if (_uiCommandTarget.Router.ExecuteCommand("SelectAddressSpaceGraph") != UICommandResult.Handled)
            {
                ExecuteAddressSpaceGraph();
            }
            _uiCommandTarget.Router.ExecuteCommand("NavigateAddressSpace", new UICommandEventArgs(navigableNode));
        }

        /// <summary>
        /// Same sequence for the point editor, passing the descriptor's Point to NavigatePoint.
        /// </summary>
        private void ToPointEditor(PointSourceDescriptor sourceDescriptor)
        {
            if (_uiCommandTarget.Router.ExecuteCommand("SelectPointEditor") != UICommandResult.Handled)
            {
                ExecutePointEditor();
            }
            _uiCommandTarget.Router.ExecuteCommand("NavigatePoint", new UICommandEventArgs(sourceDescriptor.Point));
        }

        /// <summary>
        /// Copies the editor's point type only when both editors exist and the type is not null, so
        /// a null type never clears the parameters editor's current type.
        /// </summary>
        private void UpdateParametersEditor()
        {
            var pointType = PointEditorControl?.PointType;
            if (pointType != null && ParametersEditorPageControl != null)
            {
                ParametersEditorPageControl.PointType = pointType;
            }
        }

        /// <summary>
        /// Converts the last element of a node path into an INavigableNode through the
        /// TypeConverter for that element's type. For a path (a, b, c), only c's converter is
        /// asked. The path must not be null and must not contain null elements; an empty path makes
        /// Last throw.
        /// </summary>
        private static INavigableNode GetNavigableNode(IEnumerable<object> nodePath)
        {
            Always.RequiresNotNull(nodePath, nameof(nodePath));

            // Reuses the sequence when it is already a list, so it is enumerated only once for
            // both the null check and Last.
            var nodePathList = nodePath as IList<object> ?? nodePath.ToList();
            Always.Requires(Check.ForAll(nodePathList, o => o != null), nameof(nodePath));

            // Obtain a TypeConverter
            var lastNodePathElement = nodePathList.Last();
            var converter = TypeDescriptor.GetConverter(lastNodePathElement.GetType());
            // An element whose converter cannot produce an INavigableNode yields null, so the
            // caller shows no navigation items.
            if (!converter.CanConvertTo(typeof(INavigableNode)))
            {
                return null;
            }

            // Convert, and return the result
            return (INavigableNode)converter.ConvertTo(lastNodePathElement, typeof(INavigableNode));
        }
    }
}
